/*
 * Declares the relay's device operations, each taking a request and a CancellationToken and
 * returning a typed reply.
 */
using System.Threading;
using NorlaZa;

namespace ObviRio
{
    /// <summary>
    /// The relay calls PosVpn makes through its Api; PosVpnApi implements them.
    /// </summary>
    public interface IPosVpnApi
    {
        bool LogEnabled { get; set; }

        DeviceConnectTestReply ConnectTest(DeviceConnectRequest request, CancellationToken cancellationToken);

        DeviceConnectReply Reset(DeviceConnectRequest request, CancellationToken cancellationToken);

        DeviceConnectReply Reboot(DeviceConnectRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// The two processing calls take the same connect and transaction requests and differ only
        /// in the config type, DeviceTransactionConfig or DeviceKeyedTransactionConfig.
        /// </summary>
        DeviceTransactionAsyncReply ProcessTransactionAsync(DeviceConnectRequest connectRequest, DeviceTransactionConfig transactionConfig,
            DeviceTransactionRequest transactionRequest, CancellationToken cancellationToken);

        DeviceTransactionAsyncReply ProcessKeyedTransactionAsync(DeviceConnectRequest connectRequest, DeviceKeyedTransactionConfig transactionKeyedConfig,
            DeviceTransactionRequest transactionRequest, CancellationToken cancellationToken);

        /// <summary>
        /// Cancel and status checks take their own request types instead of the connect request.
        /// </summary>
        DeviceCancelTransactionReply CancelTransaction(DeviceCancelTransactionRequest request, CancellationToken cancellationToken);

        DeviceTransactionStatusReply CheckTransactionStatus(DeviceTransactionStatusRequest request, CancellationToken cancellationToken);

        DeviceDataReply SetDeferredAmount(DeviceDeferredAmountVpnRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// The two lookups at the end take client requests and no device connect request.
        /// </summary>
        GetClientVpnIdsReply GetClientVpnIds(ClientCredentialsRequest request, CancellationToken cancellationToken);

        GetClientVpnPinPadsReply GetClientVpnPinPads(GetClientVpnPinPadsRequest request, CancellationToken cancellationToken);
    }
}
