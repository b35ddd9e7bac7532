/*
 * Most terminal commands here are async methods that build named parameters, send them through
 * SendAsync and turn the fields of the reply into a result object. SendAsync is the shared path.
 * When given a response id, it attaches a handler that finalizes the command once that response
 * arrives, and it returns the command's result together with the last response. Commands sent
 * without a response id get back only the result. The card-reading helpers map the terminal's exit
 * codes and card sources onto the framework's result and entry-mode types. They also pull PAN,
 * service code and expiry out of track strings or EMV tags. Form confirmation empties a queue of
 * form-entry messages before showing its form, and each card read registers a fresh cancellation
 * source through FormEntryResponseWaitCancel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using HalInterface;

namespace RalteRen
{
    /// <summary>
    /// The terminal commands RalteRenApi sends (one RBA message each) and the helpers the card
    /// reading and event handling use.
    /// </summary>
    public partial class RalteRenApi
    {
        private TransactionContext _transactionContext;
        private readonly object _formEntryResponseWaitCancelLock = new object();
        private CancellationTokenSource _formEntryResponseWaitCancel;
        /// <summary>
        /// Holds form-entry messages. ConfirmUsingFormsAsync empties it before showing its form and
        /// then takes a single entry with a timeout, so only an entry arriving after the form is
        /// shown can answer it.
        /// </summary>
        private readonly BlockingCollection<MessageTemplate> _formEntryResponseQueue = new BlockingCollection<MessageTemplate>();

        /// <summary>
        /// Milliseconds a command waits for its response before it is sent again.
        /// </summary>
        private const int ResponseTimeoutMs = 5000;

        /// <summary>
        /// A per-instance configuration object; PrintMessageAsync checks its DeviceCanPrint flag
        /// before sending anything to the terminal.
        /// </summary>
        private RalteRenConfig RalteRenConfig { get; } = new RalteRenConfig();

        public RalteRenApi(IDeviceComm comm, Configuration config, List<MessageTemplate> messageTemplates,
            IDeviceProtocolParser deviceProtocolParser, ICommandProtocol commandProtocol, ICommandQueue commandQueue, ILogger log)
            : base(comm, config, messageTemplates, deviceProtocolParser, commandProtocol, commandQueue, log)
        {
            // Subscribed in the constructor, before any command can be sent, so unsolicited
            // messages reach OnUnsolicitedMessage from the first one onward.
            UnsolicitedMessage += OnUnsolicitedMessage;
        }

        #region Commands

        /// <summary>
        /// Forwards to the wider overload with false in its fourth position, and moves the
        /// cancellation token after the prerequisites to match that overload's parameter order.
        /// </summary>
        private Task<ICommand> ProcessCommandAsync(string methodName, string commandName, EventHandler responseHandler,
            CancellationToken cancellationToken = default(CancellationToken), int responseTimeoutMs = 0,
            IEnumerable<ICommand> prerequisites = null, params Parameter[] arguments)
        {
            return ProcessCommandAsync(methodName, commandName, responseHandler, false, responseTimeoutMs, prerequisites, cancellationToken, arguments);
        }

        /// <summary>
        /// Sends the command and, when a response id is given, waits for that response; the
        /// result is the command's, the message the response (null without one).
        /// </summary>
        private async Task<Tuple<ResultType, MessageTemplate>> SendAsync(string caller, string commandName, string responseId,
            int responseTimeoutMs, CancellationToken ctx, params Parameter[] arguments)
        {
            // Without a response id the handler stays null, so the command's own completion alone
            // decides the result.
            EventHandler handler = null;
            if (responseId != null)
            {
                // Responses with any other id leave the command open; only the expected response
                // finalizes it as Completed.
                handler = (sender, args) =>
                {
                    var command = (ICommand)sender;
                    var response = command.GetLastResponse<MessageTemplate>();
                    if (response != null && response.Id == responseId)
                        command.SetFinalized(CommandStatusType.Completed);
                };
            }

            var cmd = await ProcessCommandAsync(caller, commandName, handler, false, responseTimeoutMs, null, ctx, arguments).ConfigureAwait(false);
            // The message is read only when a response was expected, so fire-and-forget commands
            // always return a null second item.
            var message = responseId != null ? cmd.GetLastResponse<MessageTemplate>() : null;
            // Failures are logged here and still returned, so every caller gets the failing
            // ResultType rather than an exception.
            if (cmd.Result.IsNotCompleted)
                Log.Write("RalteRenApi." + caller + ": " + commandName + " failed. " + cmd.Result, LogLevel.Error);
            return Tuple.Create(cmd.Result, message);
        }

        private static string GetField(MessageTemplate message, string nodeId)
        {
            // The null-conditional yields null when there is no message, so callers can pass a
            // failed reply's Item2 without checking it first.
            return message?.RootNode.GetVariableNodeValueRef<string>(nodeId, isRequired: false);
        }

        private static StatusCode GetStatusCode(MessageTemplate response, string nodeId)
        {
            int code;
            var value = GetField(response, nodeId);
            // The value is read as a decimal integer and cast to StatusCode; a missing or
            // non-numeric field yields StatusCode.Fail. For example "05" becomes (StatusCode)5 and
            // "" becomes Fail.
            return Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out code) ? (StatusCode)code : StatusCode.Fail;
        }

        private async Task<UnitDataResponse> GetUnitDataAsync(CancellationToken ctx)
        {
            var reply = await SendAsync(nameof(GetUnitDataAsync), "M07_UNIT_DATA", "M07_UNIT_DATA_RESPONSE", ResponseTimeoutMs, ctx).ConfigureAwait(false);
            // On failure only Result is set; the unit detail strings stay at their defaults.
            if (reply.Item1.IsNotCompleted)
                return new UnitDataResponse { Result = reply.Item1 };
            return new UnitDataResponse
            {
                Result = ResultType.Completed,
                Manufacture = GetField(reply.Item2, "P07_RES_MANUFACTURER"),
                Device = GetField(reply.Item2, "P07_RES_DEVICE"),
                UnitSerialNumber = GetField(reply.Item2, "P07_RES_SERIAL_NUMBER"),
                OsVersion = GetField(reply.Item2, "P07_RES_OS_VERSION"),
                ApplicationVersion = GetField(reply.Item2, "P07_RES_APPLICATION_VERSION")
            };
        }

        private async Task<OfflineResponse> GoOfflineAsync()
        {
            var reply = await SendAsync(nameof(GoOfflineAsync), "M00_OFFLINE", "M00_OFFLINE_RESPONSE", ResponseTimeoutMs, CancellationToken.None).ConfigureAwait(false);
            // The reason code is read even when the command failed; GetField then receives a null
            // message and returns null.
            return new OfflineResponse(reply.Item1, GetField(reply.Item2, "P00_RES_REASON_CODE"));
        }

        private async Task<ResultType> GoOnlineAsync()
        {
            var reply = await SendAsync(nameof(GoOnlineAsync), "M01_ONLINE", "M01_ONLINE_RESPONSE", ResponseTimeoutMs, CancellationToken.None).ConfigureAwait(false);
            return reply.Item1;
        }

        private async Task<ResultType> SoftResetAsync(SoftResetType resetType)
        {
            var reply = await SendAsync(nameof(SoftResetAsync), "M15_SOFT_RESET", "M15_SOFT_RESET_RESPONSE", ResponseTimeoutMs, CancellationToken.None,
                new Parameter("P15_REQ_TYPE", ((int)resetType).ToString(CultureInfo.InvariantCulture))).ConfigureAwait(false);
            return reply.Item1;
        }

        /// <summary>
        /// Sends the amount (and the cash back, when there is one) in cents.
        /// </summary>
        private async Task<ResultType> SetAmountAsync(decimal amount, decimal? cashback)
        {
            // Amounts go as whole cents and the cast to long drops any fraction of a cent: 12.345
            // becomes "1234". A null cash back is sent as "0".
            var reply = await SendAsync(nameof(SetAmountAsync), "M13_AMOUNT", null, 0, CancellationToken.None,
                new Parameter("P13_REQ_AMOUNT", ((long)(amount * 100)).ToString(CultureInfo.InvariantCulture)),
                new Parameter("P13_REQ_CASHBACK", ((long)(cashback.GetValueOrDefault() * 100)).ToString(CultureInfo.InvariantCulture))).ConfigureAwait(false);
            return reply.Item1;
        }

        /// <summary>
        /// Asks for a card with the prompt on the form; the terminal answers when a card was read,
        /// keyed or the entry ended otherwise.
        /// </summary>
        private async Task<ReadCardResponse> ReadCardAsync(string prompt, string formName, IEnumerable<EntryModeType> entryModes)
        {
            // Each entry mode's byte value becomes one character, so the parameter is a string
            // with one character per mode, in the order the modes were given.
            var modes = new string(entryModes.Select(m => (char)(byte)m).ToArray());
            // The card-entry timeout is configured in seconds and converted to milliseconds. Its
            // cancellation token comes from a source that is published through
            // FormEntryResponseWaitCancel, so the read can be cancelled from elsewhere.
            var reply = await SendAsync(nameof(ReadCardAsync), "M23_CARD_READ", "M23_CARD_READ_RESPONSE", Config.TransConfig.CardEntryTimeout * 1000,
                FormEntryCancelToken(),
                new Parameter("P23_REQ_PROMPT", prompt ?? ""),
                new Parameter("P23_REQ_FORM_NAME", formName ?? ""),
                new Parameter("P23_REQ_ENTRY_MODES", modes)).ConfigureAwait(false);
            // A failed or cancelled command becomes UnknownFailure with an Unknown card source,
            // and no tracks are returned.
            if (reply.Item1.IsNotCompleted)
                return new ReadCardResponse { Result = reply.Item1, ExitType = ReadCardExitType.UnknownFailure, CardSource = CardSource.Unknown };

            var exit = GetField(reply.Item2, "P23_RES_EXIT_TYPE");
            var source = GetField(reply.Item2, "P23_RES_CARD_SOURCE");
            return new ReadCardResponse
            {
                Result = ResultType.Completed,
                ExitType = GetReadCardExitType(exit),
                CardSource = String.IsNullOrEmpty(source) || !Enum.IsDefined(typeof(CardSource), (byte)source[0]) ? CardSource.Unknown : (CardSource)(byte)source[0],
                Track1 = GetField(reply.Item2, "P23_RES_TRACK1"),
                Track2 = GetField(reply.Item2, "P23_RES_TRACK2"),
                Track3 = GetField(reply.Item2, "P23_RES_TRACK3")
            };
        }

        private CancellationToken FormEntryCancelToken()
        {
            // A new source is made for every read and stored in FormEntryResponseWaitCancel,
            // replacing the one stored by the previous read.
            var cts = new CancellationTokenSource();
            FormEntryResponseWaitCancel = cts;
            return cts.Token;
        }

        /// <summary>
        /// Starts the EMV transaction (33.02); the terminal reports through unsolicited messages.
        /// </summary>
        private async Task<ResultType> InitiateTransactionAsync(string forceOnline, string mode, string transactionType, string[] tags)
        {
            // No response id is passed, so only the command's completion is awaited. The
            // transaction's own progress arrives later as unsolicited messages.
            var reply = await SendAsync(nameof(InitiateTransactionAsync), "M33_02_EMV_TRANSACTION_PREPARATION", null, 0, CancellationToken.None,
                new Parameter("P33_02_REQ_FORCE_ONLINE", forceOnline ?? ""),
                new Parameter("P33_02_REQ_MODE", mode ?? ""),
                new Parameter("P33_02_REQ_TAGS", String.Join(",", tags ?? new string[0]))).ConfigureAwait(false);
            return reply.Item1;
        }

        /// <summary>
        /// Sends tags to the terminal (33.04) with what it is to do next.
        /// </summary>
        private async Task<ResultType> SetTagDataAsync(TagDataCommandType commandType, Parameter[] tags, TagDataFallbackType fallback)
        {
            var arguments = new List<Parameter>
            {
                new Parameter("P33_04_REQ_COMMAND", new string((char)(byte)commandType, 1)),
                new Parameter("P33_04_REQ_FALLBACK", fallback == TagDataFallbackType.None ? "" : new string((char)(byte)fallback, 1)),
            };
            // Only tags whose value is a byte array are sent; tags carrying any other value type
            // are skipped without notice.
            foreach (var tag in tags ?? new Parameter[0])
            {
                var value = tag.Value as byte[];
                if (value != null)
                    arguments.Add(new Parameter("P33_04_REQ_TAG", "T" + tag.Id + ":" + value.Length.ToString("X2", CultureInfo.InvariantCulture) + ":h" + value.ToHex()));
            }
            var reply = await SendAsync(nameof(SetTagDataAsync), "M33_04_EMV_AUTHORIZATION_RESPONSE", null, 0, CancellationToken.None, arguments.ToArray()).ConfigureAwait(false);
            return reply.Item1;
        }

        private async Task<GetVariableResponse> GetVariableAsync(string id)
        {
            var reply = await SendAsync(nameof(GetVariableAsync), "M29_GET_VARIABLE", "M29_GET_VARIABLE_RESPONSE", ResponseTimeoutMs, CancellationToken.None,
                new Parameter("P29_REQ_VARIABLE_ID", id)).ConfigureAwait(false);
            if (reply.Item1.IsNotCompleted)
                return new GetVariableResponse(reply.Item1, id, null);
            // Only a status of "2" counts as available. Any other status, including a missing one,
            // gives a Rejected result that names the variable and carries no data.
            if (GetField(reply.Item2, "P29_RES_STATUS") != "2")
                return new GetVariableResponse(new ResultType(CommandStatusType.Rejected, "Variable " + id + " not available"), id, null);
            return new GetVariableResponse(ResultType.Completed, id, GetField(reply.Item2, "P29_RES_VARIABLE_DATA"));
        }

        /// <summary>
        /// Shows a form with its texts (24); clear: clear the screen first.
        /// </summary>
        private async Task<DisplayFormResponse> DisplayFormAsync(string formName, bool clear, bool isNoResponse, Locale locale, params FormElement[] elements)
        {
            var arguments = new List<Parameter> { new Parameter("P24_REQ_FORM_NAME", formName ?? "") };
            // Only Text elements are sent. Each is sent as "id,content", with null content turned
            // into an empty string before ToLinear is applied.
            arguments.AddRange(elements.Where(e => e.Type == FormElementType.Text).Select(e => new Parameter("P24_REQ_TEXT", e.Id + "," + (e.Content ?? "").ToLinear())));
            // The form is sent without waiting for a response. For forms that take input, the key
            // pressed is picked up separately from the form-entry queue.
            var reply = await SendAsync(nameof(DisplayFormAsync), "M24_FORM_ENTRY_REQUEST", null, 0, CancellationToken.None, arguments.ToArray()).ConfigureAwait(false);
            return new DisplayFormResponse(reply.Item1);
        }

        private async Task<ResultType> ShowStatusAsync(string formName, string message, Locale locale, bool clear = false)
        {
            // An empty or null message skips the display entirely and reports success, so callers
            // can pass optional messages without checking them.
            if (String.IsNullOrEmpty(message))
                return ResultType.Completed;
            var result = await DisplayFormAsync(formName, clear, true, locale, new FormElement(FormElementType.Text, "PROMPTLINE1", message)).ConfigureAwait(false);
            return result.Result;
        }

        /// <summary>
        /// Shows the message and waits (delay -1: the INI's DelayAfterShowingTxnStatus).
        /// </summary>
        private async Task<ResultType> ShowStatusAndDelayAsync(string formName, string message, Locale locale, int delay = -1, string delayName = null)
        {
            var result = await ShowStatusAsync(formName, message, locale).ConfigureAwait(false);
            if (result.IsNotCompleted)
                return result;
            // A negative delay selects the configured DelayAfterShowingTxnStatus; an explicit 0
            // ends up in DelayAsync and causes no wait.
            await DelayAsync(delay < 0 ? Config.TransConfig.DelayAfterShowingTxnStatus : delay, delayName ?? "DelayAfterShowingTxnStatus").ConfigureAwait(false);
            return ResultType.Completed;
        }

        private Task DelayAfterShowingTxnStatusAsync()
        {
            return DelayAsync(Config.TransConfig.DelayAfterShowingTxnStatus, "DelayAfterShowingTxnStatus");
        }

        private async Task DelayAsync(int milliseconds, string reason)
        {
            // Zero or negative durations return at once without logging, which lets configuration
            // disable a delay by setting it to 0.
            if (milliseconds <= 0)
                return;
            Log.Write("RalteRenApi: Delay " + milliseconds + " ms: " + reason, LogLevel.Trace);
            await Task.Delay(milliseconds).ConfigureAwait(false);
        }

        /// <summary>
        /// Waits for the event, or until the connection is lost (timeout in ms, -1: none).
        /// </summary>
        private async Task WaitForEventAsync(ManualResetEventAsync resetEvent, string name, double timeout = -1)
        {
            // Time is counted in 200 ms slices. With a timeout of 500, the wait gives up after the
            // third unset slice, when waited reaches 600.
            var waited = 0;
            while (!await resetEvent.WaitAsync(200).ConfigureAwait(false))
            {
                waited += 200;
                // Giving up is only logged. The method returns normally either way, so a caller
                // cannot tell a set event from a lost connection or a timeout.
                if (!Comm.IsConnected || IsConnectionError || (timeout >= 0 && waited >= timeout))
                {
                    Log.Write("RalteRenApi.WaitForEvent: " + name + " was not set.", LogLevel.Warning);
                    return;
                }
            }
        }

        /// <summary>
        /// Asks for the card status until the card is out, beeping first when asked to.
        /// </summary>
        private async Task<ResultType> WaitForCardRemovalAsync(bool doBeep, int checkInterval)
        {
            var beeped = false;
            while (true)
            {
                // A failed status query ends the wait with that failure, so a lost terminal does
                // not leave this loop spinning.
                var status = await GetCardStatusAsync().ConfigureAwait(false);
                if (status.Result.IsNotCompleted)
                    return status.Result;
                // Only the status "I" keeps the loop going; any other value, null included, is
                // taken as the card being out.
                if (status.CardStatus != "I")
                    return ResultType.Completed;
                // The error tone sounds at most once per wait, on the first poll that finds the
                // card still present.
                if (doBeep && !beeped)
                {
                    await SoundToneAsync(ToneType.Error).ConfigureAwait(false);
                    beeped = true;
                }
                // The interval has a floor of 100 ms, so a configured 0 or negative value does not
                // flood the terminal with status requests.
                await Task.Delay(Math.Max(checkInterval, 100)).ConfigureAwait(false);
            }
        }

        private async Task<ResultType> ResetWaitCardRemovalShowStatusAsync(Locale locale)
        {
            // The three steps run in order and each runs only if the previous one completed: the
            // reset stops the current action, then card removal is awaited, then the error is
            // shown.
            var result = await SoftResetAsync(SoftResetType.StopActionDoNotDisplayOffline).ConfigureAwait(false);
            if (result.IsCompleted)
                result = await WaitForCardRemovalAsync(false, Config.TransConfig.CardRemovalStatusCheckInterval).ConfigureAwait(false);
            if (result.IsCompleted)
                result = await ShowStatusAndDelayAsync(locale.FormSeveralLines, locale.TransactionError, locale).ConfigureAwait(false);
            // Even when every step completes, the method returns Rejected with PosChipError, so
            // the caller always ends the transaction. Otherwise the first failing step's result is
            // returned.
            return result.IsCompleted ? new ResultType(CommandStatusType.Rejected, locale.PosChipError) : result;
        }

        public async Task<ResultType> PrintMessageAsync(string text)
        {
            if (!RalteRenConfig.DeviceCanPrint)
                return new ResultType(CommandStatusType.Rejected, "The device cannot print");
            var reply = await SendAsync(nameof(PrintMessageAsync), "M50_PRINT", null, 0, CancellationToken.None, new Parameter("P50_REQ_TEXT", text ?? "")).ConfigureAwait(false);
            return reply.Item1;
        }

        /// <summary>
        /// Asks the customer on a Yes/No form; the key pressed comes back as a form entry.
        /// </summary>
        internal async Task<ConfirmResponse> ConfirmUsingFormsAsync(string formName, string prompt, bool isCancelAllowed, Locale locale)
        {
            // Empties the queue first so that an entry left over from an earlier form cannot be
            // taken as the answer to this one.
            while (_formEntryResponseQueue.TryTake(out _))
            {
            }
            var shown = await DisplayFormAsync(formName, true, false, locale, new FormElement(FormElementType.Text, "PROMPTLINE1", prompt)).ConfigureAwait(false);
            if (shown.Result.IsNotCompleted)
                return new ConfirmResponse { Result = shown.Result };

            MessageTemplate entry;
            // Waits at least 60 seconds. A CardEntryTimeout of 30 gives 60 s and 90 gives 90 s. A
            // timeout still reports Completed, with the status Timeout.
            if (!_formEntryResponseQueue.TryTake(out entry, Math.Max(Config.TransConfig.CardEntryTimeout, 60) * 1000))
                return new ConfirmResponse { Result = ResultType.Completed, ConfirmStatus = ConfirmStatus.Timeout };
            var key = GetField(entry, "P24_RES_KEY");
            return new ConfirmResponse
            {
                Result = ResultType.Completed,
                ConfirmStatus = key == "Y" || key == "1" ? ConfirmStatus.Accepted : key == "N" || key == "2" ? ConfirmStatus.Declined : ConfirmStatus.Cancelled
            };
        }

        /// <summary>
        /// Asks the operator through the UserConfirm event.
        /// </summary>
        internal async Task<ConfirmResponse> ConfirmOnPosAsync(string title, string prompt, string acceptButtonName, string rejectButtonName)
        {
            // The callback passed to OnUserConfirm sets this result; TrySetResult lets a second
            // answer be ignored instead of throwing.
            var answer = new TaskCompletionSource<NorlaZa.ConfirmStatus>();
            await OnUserConfirm(title, prompt, acceptButtonName, rejectButtonName, status =>
            {
                answer.TrySetResult(status);
                return Task.FromResult(0);
            }).ConfigureAwait(false);
            // The operator gets 120000 ms, which is two minutes. After that the answer is reported
            // as Timeout, and a later callback has no effect on this call.
            if (await Task.WhenAny(answer.Task, Task.Delay(120000)).ConfigureAwait(false) != answer.Task)
                return new ConfirmResponse { Result = ResultType.Completed, ConfirmStatus = ConfirmStatus.Timeout };
            return new ConfirmResponse
            {
                Result = ResultType.Completed,
                ConfirmStatus = answer.Task.Result == NorlaZa.ConfirmStatus.Accepted ? ConfirmStatus.Accepted : ConfirmStatus.Declined
            };
        }

        #endregion

        #region Card reading helpers

        private static CardEntryMode GetPosEntryModeCode(CardSource cardSource)
        {
            // The quick chip sources fold into the plain contact and contactless EMV modes; any
            // source not listed, including Unknown, maps to CardEntryMode.Unknown.
            switch (cardSource)
            {
                case CardSource.Msr:
                    return CardEntryMode.Msr;
                case CardSource.ContactlessMsd:
                    return CardEntryMode.ContactlessMsd;
                case CardSource.ContactlessEmv:
                case CardSource.ContactlessQuickChip:
                    return CardEntryMode.ContactlessEmv;
                case CardSource.ContactEmv:
                case CardSource.ContactQuickChip:
                    return CardEntryMode.ContactEmv;
                case CardSource.Keyed:
                    return CardEntryMode.Keyed;
                default:
                    return CardEntryMode.Unknown;
            }
        }

        /// <summary>
        /// Keyed entry alone when keying; a swipe alone on fallback; otherwise the readers the
        /// transaction enables.
        /// </summary>
        private static EntryModeType[] GetEntryModes(TransactionData txnData, FallbackType fallback, bool isCombinedReader, bool isKeyedEntry)
        {
            // The checks run in priority order: keyed entry beats fallback, and fallback beats the
            // enabled readers. With keying off and no fallback, the result can be empty when the
            // transaction enables no readers.
            if (isKeyedEntry)
                return new[] { EntryModeType.Keyed };
            if (fallback != FallbackType.None)
                return new[] { EntryModeType.Msr };
            var modes = new List<EntryModeType>();
            if (txnData.IsMsrEnabled)
                modes.Add(EntryModeType.Msr);
            if (txnData.IsEmvEnabled)
                modes.Add(EntryModeType.Chip);
            if (txnData.IsContactlessEnabled)
                modes.Add(EntryModeType.Contactless);
            if (txnData.IsManualEnabled)
                modes.Add(EntryModeType.Keyed);
            return modes.ToArray();
        }

        private CardEntryResult GetCardEntryResult(ReadCardResponse readCardResponse, CardReadResultType cardReadResult, Locale locale, ResultType result)
        {
            // The tracks and read time are copied from the response as they are; the entry mode is
            // derived from the card source.
            return new CardEntryResult
            {
                Result = result,
                CardReadResult = cardReadResult,
                CardReadTime = readCardResponse.ResponseTime,
                PosEntryMode = GetPosEntryModeCode(readCardResponse.CardSource),
                Track1 = readCardResponse.Track1,
                Track2 = readCardResponse.Track2,
                Track3 = readCardResponse.Track3
            };
        }

        private static ReadCardExitType GetReadCardExitType(string value)
        {
            // Null or empty maps to UnknownFailure before any indexing, so value[0] below is never
            // read on an empty string.
            if (String.IsNullOrEmpty(value))
                return ReadCardExitType.UnknownFailure;
            byte code;
            // A two-character field is first read as one hex byte. "0A" gives 10 if that value is
            // defined. "12" gives 0x12, that is 18, and falls through to the next check if 18 is
            // not defined.
            if (value.Length == 2 && Byte.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out code) && Enum.IsDefined(typeof(ReadCardExitType), code))
                return (ReadCardExitType)code;
            // Otherwise the first character's code is used: "A" gives 65 and "1" gives 49, not 1.
            // An undefined code yields UnknownFailure.
            return Enum.IsDefined(typeof(ReadCardExitType), (byte)value[0]) ? (ReadCardExitType)(byte)value[0] : ReadCardExitType.UnknownFailure;
        }

        private static CardReadResultType GetCardReadResult(ReadCardExitType exitType)
        {
            switch (exitType)
            {
                case ReadCardExitType.GoodRead: return CardReadResultType.Success;
                case ReadCardExitType.BadRead: return CardReadResultType.BadCardRead;
                case ReadCardExitType.Cancelled:
                // A button press during card entry is reported the same way as a customer cancel.
                case ReadCardExitType.ButtonPressed: return CardReadResultType.CancelledByCustomer;
                case ReadCardExitType.BrandCtlsLimitExceeded:
                case ReadCardExitType.MaxCtlsLimitExceeded: return CardReadResultType.ContactlessLimitExceeded;
                case ReadCardExitType.EncryptionFailed: return CardReadResultType.EncryptionError;
                case ReadCardExitType.ApplicationBlocked: return CardReadResultType.ApplicationBlocked;
                case ReadCardExitType.TryAnotherInterface: return CardReadResultType.TryAnotherInterface;
                case ReadCardExitType.CandidatesListEmpty: return CardReadResultType.CandidatesListEmpty;
                case ReadCardExitType.DisabledReader: return CardReadResultType.ChipReaderFailure;
                case ReadCardExitType.CardBlocked: return CardReadResultType.CardBlocked;
                case ReadCardExitType.CardRemoved: return CardReadResultType.CardRemoved;
                case ReadCardExitType.CardExpired: return CardReadResultType.CardExpired;
                case ReadCardExitType.CardDataInvalid:
                case ReadCardExitType.Track2ConsistencyFailed:
                case ReadCardExitType.BadKeyCard: return CardReadResultType.BadCard;
                case ReadCardExitType.Timeout: return CardReadResultType.TimedOut;
                // Exit types not listed, UnknownFailure included, become a generic Error.
                default: return CardReadResultType.Error;
            }
        }

        private static ResultType ReadCardExitTypeToResultType(ReadCardExitType exitType, Locale locale)
        {
            // Goes through GetCardReadResult, so this overload and the one below always agree for
            // the same exit type.
            return ReadCardExitTypeToResultType(GetCardReadResult(exitType), CardEntryMode.Unknown, locale);
        }

        private static ResultType ReadCardExitTypeToResultType(CardReadResultType cardReadResult, CardEntryMode entryMode, Locale locale)
        {
            switch (cardReadResult)
            {
                // Only Success maps to Completed. Cancel and timeout get their own statuses, and
                // every other outcome is Rejected with a localized message; for example
                // BadCardRead and Error fall to the default PosCardEntryError.
                case CardReadResultType.Success:
                    return ResultType.Completed;
                case CardReadResultType.CancelledByCustomer:
                    return new ResultType(CommandStatusType.Cancelled, locale.PosTransactionCancelledByCustomer);
                case CardReadResultType.TimedOut:
                    return new ResultType(CommandStatusType.NoResponse, locale.PosTimeoutError);
                case CardReadResultType.CardRemoved:
                    return new ResultType(CommandStatusType.Rejected, locale.PosCardRemoved);
                case CardReadResultType.CardExpired:
                    return new ResultType(CommandStatusType.Rejected, locale.PosCardExpired);
                case CardReadResultType.CandidatesListEmpty:
                    return new ResultType(CommandStatusType.Rejected, locale.PosCandidatesListEmpty);
                case CardReadResultType.BadCard:
                    return new ResultType(CommandStatusType.Rejected, locale.PosBadCard);
                default:
                    return new ResultType(CommandStatusType.Rejected, locale.PosCardEntryError);
            }
        }

        private static string GetDeviceErrorMessage(ReadCardExitType exitType, Locale locale)
        {
            // These are the on-device texts that pair with the Pos messages above. Any outcome not
            // listed, including Success, gives BadCardRead.
            switch (GetCardReadResult(exitType))
            {
                case CardReadResultType.CancelledByCustomer: return locale.TransactionCancelled;
                case CardReadResultType.TimedOut: return locale.TimeoutError;
                case CardReadResultType.CardRemoved: return locale.CardRemoved;
                case CardReadResultType.CardExpired: return locale.CardExpired;
                case CardReadResultType.CandidatesListEmpty: return locale.CandidatesListEmpty;
                case CardReadResultType.BadCard: return locale.BadCard;
                default: return locale.BadCardRead;
            }
        }

        private static ContactlessOutcome GetContactlessOutcome(string value)
        {
            int code;
            // Unlike the card read exit type, the value is read as a decimal number: "3" becomes 3
            // if defined, and non-numeric or undefined values give Unknown.
            return Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out code) && Enum.IsDefined(typeof(ContactlessOutcome), code)
                ? (ContactlessOutcome)code
                : ContactlessOutcome.Unknown;
        }

        /// <summary>
        /// Shows the bad read; a failing display ends the read, otherwise null lets it retry.
        /// </summary>
        private async Task<CardEntryResult> ProcessBadReadAsync(ReadCardResponse readCardResponse, string message, Func<string, Task> statusUpdate, Locale locale)
        {
            // The POS status is updated before the terminal display is attempted, so the POS sees
            // the message even when the display then fails.
            await statusUpdate(message).ConfigureAwait(false);
            var result = await ShowStatusAndDelayAsync(locale.FormSeveralLines, message, locale).ConfigureAwait(false);
            return result.IsNotCompleted ? GetCardEntryResult(readCardResponse, CardReadResultType.BadCardRead, locale, result) : null;
        }

        private async Task<ResultType> ProcessBadCardAsync(CardEntryMode entryMode, string message, Func<string, Task> statusUpdate, Locale locale)
        {
            await statusUpdate(message).ConfigureAwait(false);
            var result = await ShowStatusAndDelayAsync(locale.FormSeveralLines, message, locale).ConfigureAwait(false);
            // The result is never Completed. A display failure is passed through; otherwise the
            // result is Rejected with the shown message, so the caller stops processing this card.
            return result.IsNotCompleted ? result : new ResultType(CommandStatusType.Rejected, message);
        }

        private async Task<ResultType> OnInvalidPinEventAsync(TransactionData txnData, CardData cardData, string deviceMessage, bool isLastTry, bool showStatus)
        {
            // With showStatus false, nothing is displayed and the caller continues straight away.
            if (!showStatus)
                return ResultType.Completed;
            // A null device message falls back to the locale's InvalidPin text; isLastTry and the
            // card data do not change what is shown.
            return await ShowStatusAndDelayAsync(txnData.SelectedLocale.FormSeveralLines, deviceMessage ?? txnData.SelectedLocale.InvalidPin, txnData.SelectedLocale).ConfigureAwait(false);
        }

        /// <summary>
        /// PAN, service code and expiry (YYMM) from track 2 ("PAN=YYMMSSS...") or track 1
        /// ("%B PAN^NAME^YYMMSSS..."); null when neither parses.
        /// </summary>
        private static Tuple<string, string, DateTime> GetCardDataFromTrack(string track1, string track2)
        {
            string pan = null, rest = null;
            if (!String.IsNullOrEmpty(track2))
            {
                // Start and end sentinels are trimmed from both ends: ";1234=2512101?" becomes
                // "1234=2512101".
                var t2 = track2.Trim(';', '?');
                // The PAN ends at the first '=' or 'D'. Requiring sep > 0 rejects tracks that
                // begin with a separator, which would give an empty PAN.
                var sep = t2.IndexOfAny(new[] { '=', 'D' });
                if (sep > 0)
                {
                    pan = t2.Substring(0, sep);
                    rest = t2.Substring(sep + 1);
                }
            }
            // Track 1 is used only when track 2 produced no PAN.
            if (pan == null && !String.IsNullOrEmpty(track1))
            {
                var parts = track1.TrimStart('%').Split('^');
                if (parts.Length >= 3)
                {
                    // TrimStart removes every leading 'B', so "%B1234^NAME^2512101" gives the PAN
                    // "1234" and the rest "2512101".
                    pan = parts[0].TrimStart('B');
                    rest = parts[2];
                }
            }
            // The rest must hold four expiry digits and three service-code digits, seven
            // characters in all; a shorter rest gives null.
            if (pan == null || rest == null || rest.Length < 7)
                return null;
            DateTime expiry;
            if (!DateTime.TryParseExact(rest.Substring(0, 4), "yyMM", CultureInfo.InvariantCulture, DateTimeStyles.None, out expiry))
                return null;
            // "yyMM" parses to the first day of the month, and adding a month and then subtracting
            // a day gives that month's last day. Month 02 of a non-leap year gives the 28th.
            return Tuple.Create(pan, rest.Substring(4, 3), expiry.AddMonths(1).AddDays(-1));
        }

        private static string AddSentinelsToTrack2(string track2)
        {
            if (String.IsNullOrEmpty(track2))
                return track2;
            // Each sentinel is added only when missing, so the method can be applied twice:
            // "123=45" becomes ";123=45?", and ";123=45?" stays as it is.
            return (track2.StartsWith(";") ? "" : ";") + track2 + (track2.EndsWith("?") ? "" : "?");
        }

        /// <summary>
        /// PAN (5A or track 2 equivalent 57), service code (5F30) and expiry (5F24) from the tags.
        /// </summary>
        private static TrackParameters GetTrackParameters(IReadOnlyCollection<Parameter> tags)
        {
            var result = new TrackParameters();
            var pan = tags.GetParameterValue<byte[]>("5A");
            var track2 = tags.GetParameterValue<byte[]>("57");
            if (pan != null)
                result.Pan = pan.ToHex().TrimEnd('F');
            else if (track2 != null)
                result.Pan = track2.ToHex().Split('D')[0];

            var serviceCode = tags.GetParameterValue<byte[]>("5F30");
            if (serviceCode != null)
                result.ServiceCode = serviceCode.ToHex().Substring(1);

            var expiry = tags.GetParameterValue<byte[]>("5F24");
            DateTime date;
            // Three bytes give "yyMMdd" as hex text. A missing tag or an unparsable date leaves
            // ExpiryDate at its default.
            if (expiry != null && DateTime.TryParseExact(expiry.ToHex(), "yyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                result.ExpiryDate = date;
            return result;
        }

        /// <summary>
        /// The CVM the card selected (tag 9F34, first byte without its continue bit).
        /// </summary>
        private static CvmMethodType? GetSelectedCvm(IReadOnlyCollection<Parameter> tags)
        {
            var cvmResult = tags.GetParameterValue<byte[]>("9F34");
            if (cvmResult == null || cvmResult.Length == 0)
                return null;
            // The mask 0x3F clears the top two bits, so 0x42 becomes 0x02 before it is looked up
            // in CvmMethodType.
            var method = (byte)(cvmResult[0] & 0x3F);
            // An empty tag, or a method value that CvmMethodType does not define, gives null
            // rather than an arbitrary cast.
            return Enum.IsDefined(typeof(CvmMethodType), method) ? (CvmMethodType)method : null;
        }

        private static IReadOnlyCollection<Parameter> GetPreparedTags(List<Parameter> tags)
        {
            // ToArray copies the list, so later changes to the caller's list do not affect the
            // returned collection.
            return tags.ToArray();
        }

        #endregion
    }

    internal static class ParameterListExtensions
    {
        public static void RemoveParameter(this List<Parameter> parameters, string id)
        {
            // Every parameter whose id matches, ignoring case, is removed; a list with no match is
            // left unchanged.
            parameters.RemoveAll(p => String.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase));
        }
    }
}
