/*
 * Declares the asynchronous terminal operations and events that HalBase calls on a connected
 * driver. HalBase checks the completion code of results where it needs them, e.g. a poll must
 * complete before DownloadBytesAsync. The form members work together: CreateFormSessionAsync opens
 * a session whose callback receives customer replies, DisplayFormAsync shows the form, and the
 * update and list methods change it. FormEntryResponseWaitCancel is cancelled when HalBase ends
 * the session.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DeviceFramework.CommonTypes;
using NorlaZa;

namespace DeviceFramework
{
    /// <summary>
    /// The terminal API that HalBase drives: DeviceBase's operations, which each driver
    /// implements, and its events.
    /// </summary>
    public interface IDeviceApi : IDisposable
    {
        /// <summary>
        /// HalBase has handlers that re-raise these three events with itself as the sender.
        /// </summary>
        event MessageEventHandler StatusUpdate;
        event UserConfirmEventHandler UserConfirm;
        event UserSignatureEventHandler UserSignature;

        /// <summary>
        /// Cancelling takes two steps: the result of CancelBeginAsync is handed back to
        /// CancelEndAsync.
        /// </summary>
        Task<ResultType> CancelBeginAsync(Locale locale);
        Task CancelEndAsync(ResultType cancelBeginResult, Locale locale);

        /// <summary>
        /// Checks that the terminal answers.
        /// </summary>
        Task<ResultType> DevicePollingAsync();

        /// <summary>
        /// Writes a file to the terminal.
        /// </summary>
        Task<ResultType> DownloadBytesAsync(string fileName, byte[] fileData, int attempts, CancellationToken ctx);

        /// <summary>
        /// HalBase cancels this when it ends a form session, stopping a pending wait for form
        /// entry. HalBase ignores the case where it is already disposed.
        /// </summary>
        CancellationTokenSource FormEntryResponseWaitCancel { get; }
        Task<ResultType> RebootAsync();
        Task<ResultType> RestartAsync();
        /// <summary>
        /// HalBase passes isResponseOptional as the inverse of waitForResponse, and its response
        /// timeout as optionalResponseDelay.
        /// </summary>
        Task<PassthroughResponse> PassthroughAsync(byte[] commandData, bool waitForResponse, bool isResponseOptional, int optionalResponseDelay);
        /// <summary>
        /// The file content, parameters and progress callback are optional and default to null.
        /// </summary>
        Task<ResultType> UploadFileAsync(string fileName, byte[] fileContent = null, object parameters = null, Func<int, int, Task> progressCallback = null);
        Task<ResultType> SoundToneAsync(ToneType tone, int interval = 0, int repetitions = 1);
        Task<InitDeviceResponse> InitDeviceAsync(CancellationToken ctx);
        Task<ResultType> OnTransactionEventAsync(TransactionStep step, HalInterface.TransactionData txnData = null, HalInterface.CardData cardData = null);
        Task<ResultType> OnTransactionResultAsync(TransactionStep step, ResultType txnResult, string deviceMessage, HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);
        Task<ResultType> OnUpdatedTotalAsync(TransactionStep step, HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);
        Task<CardEntryResult> ReadCardAsync(HalInterface.TransactionData txnData, FallbackType fallback, string posCardEntryMessage);
        Task<KeyedData> ReadKeyedCardAsync(HalInterface.TransactionData txnData);
        Task<EncryptedData> GetEncryptedDataAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData);
        Task<EncryptedPinData> EnterPinAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, int attemptNumber, bool pinBypassAllowed, string pinPrompt, string processingMessage, IReadOnlyCollection<Parameter> hostTags = null);
        Task<TagsResponse> GetTagsAsync(IEnumerable<int> tagsToGet, Locale locale);
        Task<TransactionInitiationResponse> TransactionInitiationAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, IEnumerable<int> emvTags = null);
        Task<TransactionCompletionResponse> TransactionCompletionAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, TransactionResult transactionResult, decimal approvedAmount, IReadOnlyCollection<Parameter> hostTags);
        Task<CardTypeResponse> GetCardTypeAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData);
        Task<AmountResponse> GetTipAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);
        Task<AmountResponse> GetCashbackAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData = null);
        Task<EntryResponse> GetSignatureAsync(HalInterface.TransactionData txnData, CancellationToken ctx = default(CancellationToken));
        Task<EntryResponse> GetZipAsync(HalInterface.TransactionData txnData);
        Task<EntryResponse> GetAddressAsync(HalInterface.TransactionData txnData);
        Task<ResultType> RemoveCardAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData);
        Task<ResultType> ProcessTransactionResultAsync(HalInterface.TransactionData txnData, HalInterface.CardData cardData, TransactionResult txnResult, string deviceMessage, bool emvFlowBypassedToCapturePin = false, DeviceTransactionReply serverResponse = null, IReadOnlyCollection<Parameter> hostTags = null);
        Task<ResultType> PrintReceiptAsync(string receiptXml, bool printDouble, Locale locale);
        /// <summary>
        /// HalBase shows forms with FormResponseType.None and treats a null result or a Result that
        /// is not completed as a failed display.
        /// </summary>
        Task<FormEventData> DisplayFormAsync(string formName, FormResponseType responseType, params FormProperty[] properties);
        /// <summary>
        /// HalBase keeps the returned session until the next form start, form end or download,
        /// which disposes it.
        /// </summary>
        Task<ResponseSession> CreateFormSessionAsync(Func<IResponse<DeviceFormReplyBase>, Task> deviceFormReplyCallback);
        Task<EntryResponse> FormUpdatePropertiesCaptureSignatureAsync(string formName, params FormProperty[] properties);
        /// <summary>
        /// HalBase calls this with the same property mapping it uses for DisplayFormAsync and
        /// ignores the reply.
        /// </summary>
        Task<EntryResponse> UpdateFormPropertiesAsync(params FormProperty[] properties);
        /// <summary>
        /// HalBase fills isClearList from the request's ClearDisplay flag.
        /// </summary>
        Task<EntryResponse> AddFormListItemsAsync(bool isClearList, params FormListItem[] listItems);
        /// <summary>
        /// HalBase calls this after ending the form session.
        /// </summary>
        Task<ResultType> ClearScreenAsync();
    }
}
