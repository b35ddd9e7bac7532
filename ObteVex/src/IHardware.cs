/*
 * Declares the contract for driving an attached device. It covers initialization with statistics
 * and transaction URLs and optional proxy settings, connect and disconnect, keyed and regular
 * transactions, configuration XML, byte downloads, pass-through commands, reset, reboot and form
 * requests. Most operations come in pairs: one blocks and returns a reply object, and one is void,
 * hands the reply to a callback and reports progress as status strings. Transaction overloads can
 * also take callbacks that return string dictionaries, one taking a string argument and one taking
 * none.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using TalsaNex;
using NorlaZa;
using System.Net.NetworkInformation;

namespace ObteVex
{
    public interface IHardware
    {
        bool Debug { get; set; }
        string TransUrl { get; set; }
        string StatsUrl { get; set; }
        IWebProxy WebProxy { get; set; }
        bool UsePreConfigProxy { get; set; }
        event BinCountEventHandler BinCountObtained;

        void DeviceInitialize(string statsUrl, string transUrl, Action<string> loggingCallback);
        /// <summary>
        /// A call with only the first three arguments binds to the overload above, because C#
        /// prefers a candidate that needs no default values filled in.
        /// </summary>
        void DeviceInitialize(string statsUrl, string transUrl, Action<string> loggingCallback, bool usePreconfigProxy = false, IWebProxy proxy = null);

        DeviceConnectReply Connect(DeviceConnectRequest req);
        DeviceDisconnectReply Disconnect();
        DeviceCapabilitiesReply GetDeviceCapabilities();

        DeviceTransactionReply ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req);
        /// <summary>
        /// These two overloads differ only by delegate arity, so a lambda picks one by its
        /// parameter count, while a bare null matches both and must be cast.
        /// </summary>
        DeviceTransactionReply ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Func<string, Dictionary<string, string>> iiasCallback);
        DeviceTransactionReply ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Func<Dictionary<string, string>> iiasBINLookupCallback);
        void ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> callback, Action<string> statusCallback);
        void ProcessKeyedTransaction(DeviceKeyedTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> callback, Action<string> statusCallback,
                                     Func<string, Dictionary<string, string>> iiasCallback, Func<Dictionary<string, string>> iiasBINLookupCallback);

        /// <summary>
        /// This is the only transaction overload that takes a DeviceConnectRequest alongside the
        /// configuration.
        /// </summary>
        DeviceTransactionReply ProcessTransaction(DeviceConnectRequest connectReq, DeviceTransactionConfig transConfig, DeviceTransactionRequest transRequest);
        DeviceTransactionReply ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req);
        DeviceTransactionReply ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Func<string, Dictionary<string, string>> iiasCallback);
        DeviceTransactionReply ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Func<Dictionary<string, string>> iiasBINLookupCallback);
        void ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> callback, Action<string> statusCallback);
        void ProcessTransaction(DeviceTransactionConfig cfg, DeviceTransactionRequest req, Action<DeviceTransactionReply> callback, Action<string> statusCallback,
                                Func<string, Dictionary<string, string>> iiasCallback, Func<Dictionary<string, string>> iiasBINLookupCallback);
        void DeviceSetDeferredAmount(DeviceDeferredAmountRequest deferredAmount);

        DeviceTransactionCancelReply TransactionCancel();
        IResult DeviceSkipEntry();
        bool DeviceIsWaitingForEntry();

        /// <summary>
        /// The void form delivers the DeviceDataReply through responseCallback instead of returning
        /// it.
        /// </summary>
        void Configure(string xml, Action<DeviceDataReply> responseCallback, Action<string> statusCallback);
        DeviceDataReply Configure(string xml);

        void Download(byte[] data, Action<DeviceDataReply> responseCallback, Action<string> statusCallback);
        DeviceDataReply Download(byte[] data);

        string SendPassThroughCommand(string s);
        /// <summary>
        /// Both pass-through forms return a string, and this one also takes a string callback.
        /// </summary>
        string SendPassThroughCommand(string s, Action<string> callback);

        DeviceResetReply Reset();
        DeviceRebootReply Reboot();

        /// <summary>
        /// Form operations exist only in callback form: each returns nothing and delivers a
        /// DeviceFormReplyBase through the callback.
        /// </summary>
        void ProcessFormStart(DeviceFormRequest req, Action<DeviceFormReplyBase> callback);
        void ProcessFormUpdate(DeviceFormRequest req, Action<DeviceFormReplyBase> callback);
        void ProcessFormLineItem(DeviceFormLineItemRequest req, Action<DeviceFormReplyBase> callback);
        void ProcessFormEnd(Action<DeviceFormReplyBase> callback);
    }
}
