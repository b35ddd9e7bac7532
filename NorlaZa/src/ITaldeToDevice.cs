/*
 * Defines the synchronous device contract: initialize with URLs and data lists, connect, run
 * transactions, forms, configuration and downloads, then disconnect. Methods returning a reply
 * object give their result on return, while transaction, configure, download and form-start
 * methods are void and report through the callbacks passed in.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;

namespace NorlaZa
{
    /// <summary>
    /// Hides this interface from COM interop even if the assembly is COM-visible.
    /// </summary>
    [ComVisible(false)]
    public interface ITaldeToDevice
    {
        /// <summary>
        /// By default no preconfigured proxy is used and Proxy is null.
        /// </summary>
        void DeviceInitialize(string statsURL, string transURL, DeviceDataLists DataLists, Action<string> loggingCallback, bool UsePreconfigProxy = false, IWebProxy Proxy = null);
        DeviceConnectReply DeviceConnect(DeviceConnectRequest req);
        DeviceCapabilitiesReply DeviceGetCapabilities();
        DevicePassThroughReply DevicePassThrough(string command, Action<string> callback);
        void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback);
        /// <summary>
        /// The two five-argument overloads differ only in their last callback: a one-parameter
        /// lambda binds here, a parameterless one to the next overload. A bare null there is
        /// ambiguous between them and will not compile without a cast.
        /// </summary>
        void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<string, Dictionary<string, string>> iiasCallback);
        void DeviceProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<Dictionary<string, string>> iiasBINLookupCallback);
        /// <summary>
        /// Mirrors the three transaction overloads but takes a DeviceKeyedTransactionConfig; the
        /// same null-argument ambiguity applies between the five-argument forms.
        /// </summary>
        void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback);
        void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<string, Dictionary<string, string>> iiasCallback);
        void DeviceProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> replyCallback, Action<string> statusCallback, Func<Dictionary<string, string>> iiasBINLookupCallback);
        void DeviceSetDeferredAmount(DeviceDeferredAmountRequest deferredAmount);
        DeviceTransactionCancelReply DeviceTransactionCancel();
        DeviceDisconnectReply DeviceDisconnect();
        /// <summary>
        /// Takes the same optional proxy arguments as DeviceInitialize, plus a debug flag.
        /// </summary>
        void DeviceUpdateURLs(bool debug, string statsURL, string transURL, bool usePreConfigProxy = false, IWebProxy Proxy = null);
        void DeviceConfigure(string xml, Action<DeviceDataReply> responseCallback, Action<string> statusCallback);
        void DeviceDownload(byte[] data, Action<DeviceDataReply> responseCallback, Action<string> statusCallback);
        DeviceResetReply Reset();
        DeviceRebootReply Reboot();
        /// <summary>
        /// The only form method taking a callback; the update, line-item and end calls take none.
        /// </summary>
        void DeviceProcessFormStart(DeviceFormRequest deviceFormRequest, Action<DeviceFormReplyBase> responsemCallback);
        void DeviceProcessFormUpdate(DeviceFormRequest deviceFormRequest);
        void DeviceProcessFormEnd();
        void DeviceProcessFormLineItem(DeviceFormLineItemRequest deviceFormLineItemRequest);
    }
}
