using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace NorlaZa
{
    /// <summary>
    /// Handler type for the BinCountObtained event.
    /// </summary>
    public delegate void BinCountEventHandler(object sender, BinCountEventArgs eventArgs);

    /// <summary>
    /// ITaldeToDeviceAsync. Asynchronous device operations; notifications are received via the callbacks.
    /// </summary>
    public interface ITaldeToDeviceAsync
    {
        /// <summary>
        /// Device Initialize.
        /// </summary>
        /// <param name="statsUrl"></param>
        /// <param name="transUrl"></param>
        /// <param name="dataLists"></param>
        /// <param name="ctx"></param>
        /// <param name="useDefaultProxy"></param>
        /// <param name="proxy"></param>
        /// <returns></returns>
        Task<IResult> DeviceInitializeAsync(string statsUrl, string transUrl, DeviceDataLists dataLists,
                                     CancellationToken ctx, bool useDefaultProxy = false, IWebProxy proxy = null);

        /// <summary>
        /// Device Update URLs.
        /// </summary>
        /// <param name="debug"></param>
        /// <param name="statsURL"></param>
        /// <param name="transURL"></param>
        /// <param name="UsePreconfigProxy"></param>
        /// <param name="Proxy"></param>
        void DeviceUpdateURLs(bool debug, string statsURL, string transURL, bool UsePreconfigProxy = false,
                              IWebProxy Proxy = null);

        /// <summary>
        /// Device Connect. Connects to the device.
        /// </summary>
        /// <param name="connectionRequest">The DeviceConnectRequest, which identifies connection details along with the Port to reference.</param>
        /// <param name="ctx"></param>
        /// <returns>An awaitable Task.</returns>
        Task<IResponse<IDeviceInfo>> DeviceConnectAsync(DeviceConnectRequest connectionRequest, CancellationToken ctx);

        /// <summary>
        /// Device Disconnect.
        /// </summary>
        /// <param name="ctx">CT</param>
        /// <returns></returns>
        Task<IResult> DeviceDisconnectAsync(CancellationToken ctx);

        /// <summary>
        /// Pass through commands to the device.
        /// </summary>
        /// <param name="command">Passthrough command</param>
        /// <param name="responseRequired">Whether a response is required from the device</param>
        /// <param name="responseTimeout">Milliseconds timeout if a response is required</param>
        /// <returns>Response. If !responseRequired, the data will be empty.</returns>
        Task<IResponse<byte[]>> DevicePassThroughAsync(byte[] command, bool responseRequired, int responseTimeout);

        /// <summary>
        /// Device Process Transaction. This Request a transaction from the user (typically involving a tap/swipe/dip). It is asynchronous,
        /// status and results are served up in the Callbacks provided.
        /// </summary>
        /// <param name="config">This object holds configuration details that do not change for every transaction.</param>
        /// <param name="request">This object holds the transaction request information.</param>
        /// <param name="replyCallback">This callback is executed when a result is available.</param>
        /// <param name="statusCallback">This callback is executed when a status message is available.</param>
        /// <returns></returns>
        Task DeviceProcessTransactionAsync(DeviceTransactionConfig config, DeviceTransactionRequest request,
                                    Func<DeviceTransactionReply, Task> replyCallback, Func<string, Task> statusCallback);

        /// <summary>
        /// Device Process Transaction Async, with IIAS Callback
        /// </summary>
        Task DeviceProcessTransactionAsync(DeviceTransactionConfig config, DeviceTransactionRequest request, Func<DeviceTransactionReply, Task> replyCallback,
                                    Func<string, Task> statusCallback, Func<string, Task<Dictionary<string, string>>> iiasCallback);

        /// <summary>
        /// Device Process Transaction Async, with IIAS BIN Lookup Callback
        /// </summary>
        Task DeviceProcessTransactionAsync(DeviceTransactionConfig config, DeviceTransactionRequest request, Func<DeviceTransactionReply, Task> replyCallback,
                                    Func<string, Task> statusCallback, Func<Task<Dictionary<string, string>>> iiasBinLookupCallback);

        /// <summary>
        /// Device Process Keyed Transaction. This Request an amount and card number (no card present option).
        /// It is asynchronous, status and results are served up in the Callbacks provided.
        /// </summary>
        /// <param name="config">This object holds configuration details that do not change for every transaction.</param>
        /// <param name="request">This object holds the transaction request information.</param>
        /// <param name="replyCallback">This callback is executed when a result is available.</param>
        /// <param name="statusCallback">This callback is executed when a status message is available.</param>
        /// <returns></returns>
        Task DeviceProcessKeyedTransactionAsync(DeviceKeyedTransactionConfig config, DeviceTransactionRequest request,
                                    Func<DeviceTransactionReply, Task> replyCallback, Func<string, Task> statusCallback);

        /// <summary>
        /// Keyed overload with an IIAS callback taking a string.
        /// </summary>
        Task DeviceProcessKeyedTransactionAsync(DeviceKeyedTransactionConfig config, DeviceTransactionRequest request, Func<DeviceTransactionReply, Task> replyCallback,
                                  Func<string, Task> statusCallback, Func<string, Task<Dictionary<string, string>>> iiasCallback);

        /// <summary>
        /// Keyed overload with an IIAS BIN lookup callback.
        /// </summary>
        Task DeviceProcessKeyedTransactionAsync(DeviceKeyedTransactionConfig config, DeviceTransactionRequest request, Func<DeviceTransactionReply, Task> replyCallback,
                                    Func<string, Task> statusCallback, Func<Task<Dictionary<string, string>>> iiasBinLookupCallback);

        /// <summary>
        /// Device Set Deferred Amount.
        /// </summary>
        /// <param name="deferredAmount">This object holds the deferred amount.</param>
        /// <returns></returns>
        Task DeviceSetDeferredAmountAsync(DeviceDeferredAmountRequest deferredAmount);

        /// <summary>
        /// Device Transaction Cancel. This method allows cancelling a transaction in progress.
        /// </summary>
        /// <returns></returns>
        Task<DeviceTransactionCancelReply> DeviceTransactionCancelAsync();

        /// <summary>
        /// Cancel Entry
        /// </summary>
        /// <returns></returns>
        Task<IResult> DeviceSkipEntryAsync();

        /// <summary>
        /// Is Device Waiting For Entry
        /// </summary>
        /// <returns></returns>
        Task<bool> DeviceIsWaitingForEntry();

        /// <summary>
        /// Download XML configuration to TaldeTo Device
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="statusCallback"></param>
        /// <returns></returns>
        Task<IResult> DeviceConfigureAsync(string xml, Func<string, Task> statusCallback);

        /// <summary>
        /// Download files to the TaldeTo Device
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileContent"></param>
        /// <param name="statusCallback"></param>
        /// <returns></returns>
        Task<IResult> DeviceDownloadAsync(string fileName,
            /** data to download **/  byte[] fileContent,
            Func<string, Task> statusCallback
            );

        /// <summary>
        /// Reset the TaldeTo Device.
        /// </summary>
        /// <returns></returns>
        Task<IResult> ResetAsync();
        
        /// <summary>
        /// Reboot the TaldeTo Device.
        /// </summary>
        /// <returns></returns>
        Task<IResult> RebootAsync();

        /// <summary>
        /// Process data from Form processing
        /// </summary>
        /// <returns></returns>
        Task DeviceProcessFormStartAsync(DeviceFormRequest request, Func<IResponse<DeviceFormReplyBase>, Task> responseCallback);

        /// <summary>
        /// Update form data
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task DeviceProcessFormUpdateAsync(DeviceFormRequest request);

        /// <summary>
        /// End Form processing
        /// </summary>
        /// <returns></returns>
        Task DeviceProcessFormEndAsync();

        /// <summary>
        /// Line processing
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task DeviceProcessFormLineItemAsync(DeviceFormLineItemRequest request);

        /// <summary>
        /// Event handled when BinCount retrieved from device prior to a transaction.
        /// </summary>
        event BinCountEventHandler BinCountObtained;
    }
}
