/*
 * Handles the screens and waits that close out a card transaction, and the unsolicited messages
 * the payment device sends while a transaction runs. The result handlers update the status text,
 * soft-reset the device, wait for a chip card still in the reader to be removed, and then show a
 * closing form or pause. OnUnsolicitedMessage routes each incoming message by its Id to a parser
 * that writes into the shared TransactionContext under TransactionContextLock. The parser then
 * sets that context's events (CardRemovedEvent, AuthRequestOrError, AuthConfirmEvent,
 * TxnInitFinished) to release waiting code, such as WaitCardRemovalAndFinishInitTxnAsync. Form
 * entry messages are only queued, and a detected card removal cancels any pending form entry wait.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using HalInterface;
using NorlaZa;
using Tlv = DeviceFramework.CommonTypes.Tlv;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace RalteRen
{
    public partial class RalteRenApi
    {
        /// <summary>
        /// Closes out a contact chip transaction after the total has been confirmed or rejected. It
        /// returns Completed unless the soft reset or the card removal wait fails, in which case
        /// that failing result is returned and no closing status is shown.
        /// </summary>
        private async Task<ResultType> OnConfirmTotalResultAsync([NotNull] TransactionData txnData, [CanBeNull] CardData cardData, [NotNull] ResultType txnResult)
        {
            // A null card or any entry mode other than contact EMV returns Completed at once, with
            // no reset, removal prompt or delay.
            if (cardData == null || cardData.PosEntryMode != CardEntryMode.ContactEmv)
                return ResultType.Completed;

            var locale = txnData.SelectedLocale;

            await txnData.StatusUpdate(txnResult.Message).ConfigureAwait(false);

            // The status is read under TransactionContextLock because the message handlers in this
            // class write TotalConfirmStatus from the device's message thread.
            ConfirmStatus confirmStatus;
            lock (TransactionContextLock)
            {
                confirmStatus = TransactionContext.TotalConfirmStatus;
            }

            if (confirmStatus == ConfirmStatus.Accepted)
            {
                // Reset without GO_OFFLINE flag, which should allow EMV application to process outstanding messages with the host before the SLED changes.
                var result = await SoftResetAsync(SoftResetType.StopActionDoNotDisplayOffline).ConfigureAwait(false);
                if (result.IsNotCompleted)
                    return result;
            }

            // The status is read a second time because the soft reset is awaited. A removal
            // reported meanwhile by ParseCardStatusMessage or OnCardRemovalDetectedByStatusCmd
            // sets CardRemoved, and then the customer is not asked to remove a card that is
            // already gone.
            ConfirmStatus currentConfirmStatus;
            lock (TransactionContextLock)
            {
                currentConfirmStatus = TransactionContext.TotalConfirmStatus;
            }

            if (currentConfirmStatus != ConfirmStatus.CardRemoved)
            {
                await txnData.StatusUpdate(locale.PosRemoveCard).ConfigureAwait(false);

                var result = await WaitForCardRemovalAsync(false, Config.TransConfig.CardRemovalStatusCheckInterval).ConfigureAwait(false);
                if (result.IsNotCompleted)
                    return result;
            }

            // The switch uses the first snapshot, so an Accepted total followed by a removal still
            // takes the Accepted branch. Timeout, ApplicationBlocked, None and any other status
            // add no closing screen or delay.
            switch (confirmStatus)
            {
                case ConfirmStatus.Accepted:
                    await DelayAfterShowingTxnStatusAsync().ConfigureAwait(false);
                    break;

                case ConfirmStatus.Cancelled:
                    await ShowStatusAndDelayAsync(locale.FormSeveralLines, locale.TransactionCancelled, locale).ConfigureAwait(false);
                    break;

                case ConfirmStatus.CardRemoved:
                    await DelayAfterShowingTxnStatusAsync().ConfigureAwait(false);
                    break;
            }

            return ResultType.Completed;
        }

        /// <summary>
        /// Cleans up after the card read phase ends. Two cases get extra handling: cashback was
        /// requested but the card does not allow it, and a contactless read was declined by the
        /// terminal. Both reset the device and show deviceMessage on a multi-line form.
        /// </summary>
        private async Task<ResultType> OnReadCardEndResultAsync([NotNull] TransactionData txnData, [CanBeNull] CardData cardData, [NotNull] ResultType txnResult, [CanBeNull] string deviceMessage)
        {
            if (cardData == null)
                return ResultType.Completed;

            var entryMode = cardData.PosEntryMode;
            // For example, CashbackAmount 5 with PromptForCashback false gives true, while a null
            // or 0 cashback gives false whatever the card allows.
            var cashbackNotSupported = txnData.CashbackAmount != null && txnData.CashbackAmount != 0 && !cardData.PromptForCashback;
            var ctlsDeclinedByTerminal = entryMode == CardEntryMode.ContactlessEmv && cardData.CardEntryData.CardReadResult == CardReadResultType.DeclinedByTerminal;

            if (cashbackNotSupported || ctlsDeclinedByTerminal)
            {
                // The two-character sequence backslash-n in the message text is replaced by ". "
                // so the status update shows as one line.
                await txnData.StatusUpdate(txnResult.Message.Replace("\\n", ". ")).ConfigureAwait(false);

                // The reset uses the same type as the confirm path. If it fails, the method logs
                // and returns before any removal prompt or message.
                var result = await SoftResetAsync(SoftResetType.StopActionDoNotDisplayOffline).ConfigureAwait(false);
                if (result.IsNotCompleted)
                {
                    Log.Write("RalteRenApi.OnReadCardEndResult: Error. Failed to reset.", LogLevel.Error);
                    return result;
                }
            }

            if (ctlsDeclinedByTerminal)
                await DelayAfterShowingTxnStatusAsync().ConfigureAwait(false);

            // The removal beep is suppressed when cashback is unsupported and is kept in every
            // other case.
            var doBeep = !cashbackNotSupported;

            var locale = txnData.SelectedLocale;

            if (cardData.PosEntryMode == CardEntryMode.ContactEmv)
            {
                var cardStatusResponse = await GetCardStatusAsync().ConfigureAwait(false);
                if (cardStatusResponse.Result.IsNotCompleted)
                    return cardStatusResponse.Result;

                // Only the status code "I" leads to the removal prompt and wait. Any other code
                // goes straight on to the message and delay steps.
                if (cardStatusResponse.CardStatus == "I")
                {
                    await txnData.StatusUpdate(locale.PosRemoveCard).ConfigureAwait(false);

                    await WaitForCardRemovalAsync(doBeep, Config.TransConfig.CardRemovalStatusCheckInterval).ConfigureAwait(false);
                }
            }

            if (cashbackNotSupported || ctlsDeclinedByTerminal)
            {
                var locErrorForm = locale.FormSeveralLines;
                // deviceMessage is marked as possibly null, so it is set to empty before use.
                // Only the cashback and contactless-decline paths reach this line.
                if (deviceMessage == null)
                    deviceMessage = string.Empty;
                // The form name and the message are logged at Trace level, with the message
                // flattened and quoted so it fits on one log line.
                Log.Write("DisplayForm: " + locErrorForm + "; " + deviceMessage.ToLinear().ToQuoted(), LogLevel.Trace);
                var displayFormResult = await DisplayFormAsync(locErrorForm, false, true, locale, new FormElement(FormElementType.Text, "PROMPTLINE1", deviceMessage)).ConfigureAwait(false);
                if (displayFormResult.Result.IsNotCompleted)
                {
                    Log.Write("RalteRenApi.OnReadCardEndResult: Error. Failed to display the message.", LogLevel.Error);
                    return displayFormResult.Result;
                }
            }

            // For a contactless decline this is a second delay, after the one taken before the
            // card status check. A cashback-only case is delayed here only when the transaction
            // result code is Completed.
            if (txnResult.Code == CommandStatusType.Completed || ctlsDeclinedByTerminal)
                await DelayAfterShowingTxnStatusAsync().ConfigureAwait(false);

            return ResultType.Completed;
        }

        /// <summary>
        /// Shows the device's message after a data entry step. For a contact chip card it then
        /// prompts for removal, with a beep, before the final delay.
        /// </summary>
        private async Task<ResultType> OnEntryResultAsync([NotNull] TransactionData txnData, [CanBeNull] CardData cardData, [NotNull] ResultType txnResult, [CanBeNull] string deviceMessage)
        {
            var locale = txnData.SelectedLocale;

            // A null message is shown as an empty prompt line rather than being passed on as null.
            if (deviceMessage == null)
                deviceMessage = string.Empty;

            await txnData.StatusUpdate(txnResult.Message).ConfigureAwait(false);

            var locStatusEntry = locale.FormSeveralLines;
            Log.Write("DisplayForm: " + locStatusEntry + "; " + deviceMessage.ToLinear().ToQuoted(), LogLevel.Trace);
            var displayFormResult = await DisplayFormAsync(locStatusEntry, false, true, locale, new FormElement(FormElementType.Text, "PROMPTLINE1", deviceMessage)).ConfigureAwait(false);
            // If the form cannot be shown, the display result is returned and no removal wait or
            // delay happens.
            if (displayFormResult.Result.IsNotCompleted)
            {
                Log.Write("RalteRenApi.OnEntryResult: Error. Failed to display the data entry status form.", LogLevel.Error);
                return displayFormResult.Result;
            }

            // Without a contact chip card nothing is left in the reader, so only the display delay
            // runs.
            if (cardData == null || cardData.PosEntryMode != CardEntryMode.ContactEmv)
            {
                await DelayAfterShowingTxnStatusAsync().ConfigureAwait(false);
                return ResultType.Completed;
            }

            await txnData.StatusUpdate(locale.PosRemoveCard).ConfigureAwait(false);
            await WaitForCardRemovalAsync(true, Config.TransConfig.CardRemovalStatusCheckInterval).ConfigureAwait(false);

            await DelayAfterShowingTxnStatusAsync().ConfigureAwait(false);

            return ResultType.Completed;
        }

        /// <summary>
        /// Resets the device and waits out a chip card still in the reader, then shows
        /// deviceMessage with the usual delay. If the reset or the wait fails, that result is
        /// returned without showing the message.
        /// </summary>
        private async Task<ResultType> OnTransactionSequenceEndAsync([NotNull] TransactionData txnData, [CanBeNull] CardData cardData, [CanBeNull] string deviceMessage)
        {
            var locale = txnData.SelectedLocale;

            var resetResult = await ResetAndRemoveCardAsync(cardData).ConfigureAwait(false);
            var result = resetResult.IsCompleted
                ? await ShowStatusAndDelayAsync(locale.FormSeveralLines, deviceMessage, locale).ConfigureAwait(false)
                : resetResult;

            return result;
        }

        /// <summary>
        /// Returns the device to its idle screen after a transaction: reset, card removal, an
        /// optional offline command, then the welcome form.
        /// </summary>
        private async Task<ResultType> ResetRemoveCardAndDisplayWelcomeAsync(CardData cardData, Locale locale)
        {
            var result = await ResetAndRemoveCardAsync(cardData).ConfigureAwait(false);
            if (result.IsNotCompleted)
            {
                Log.Write("ResetRemoveCardAndDisplayWelcome: Error. Failed to reset the transaction on transaction result.", LogLevel.Error);
                return result;
            }

            // The offline command is sent only for this system type when the terminal is
            // configured as unattended. Its failure is only logged, and the welcome form is still
            // shown.
            if (RalteRenConfig.DeviceSystemType == DeviceSystemType.Upp && Config.TransConfig.IsUnattended)
            {
                var goOfflineResponse = await GoOfflineAsync().ConfigureAwait(false);
                if (goOfflineResponse.Result.IsNotCompleted)
                    Log.Write("ResetRemoveCardAndDisplayWelcome: Warning. Offline command failed: " + goOfflineResponse.Result, LogLevel.Error);
            }

            Log.Write("DisplayForm: " + locale.FormWelcome + "; " + locale.Welcome.ToLinear().ToQuoted(), LogLevel.Trace);
            var displayFormResult = await DisplayFormAsync(locale.FormWelcome, false, true, locale, new FormElement(FormElementType.Text, "PROMPTLINE1", locale.Welcome)).ConfigureAwait(false);
            // The method's result becomes the form's result, so a failed welcome display is what
            // the caller sees.
            result = displayFormResult.Result;
            if (result.IsCompleted)
                return ResultType.Completed;

            Log.Write("ResetRemoveCardAndDisplayWelcome: Error. Failed to display the welcome form on transaction result.", LogLevel.Error);
            return result;
        }

        /// <summary>
        /// Soft-resets the device and, for a contact chip card still reported in the reader, waits
        /// until it is removed.
        /// </summary>
        private async Task<ResultType> ResetAndRemoveCardAsync(CardData cardData)
        {
            var result = await SoftResetAsync(SoftResetType.StopActionDoNotDisplayOffline).ConfigureAwait(false);
            if (result.IsNotCompleted)
            {
                Log.Write("ResetAndRemoveCard: Error. Failed to reset the transaction on transaction result.", LogLevel.Error);
                return result;
            }

            // A null cardData does not return here, so an unknown card still gets the reader
            // status check. Only a known non-contact entry mode skips it.
            if (cardData != null && cardData.PosEntryMode != CardEntryMode.ContactEmv)
                return ResultType.Completed;

            var cardStatus = await GetCardStatusAsync().ConfigureAwait(false);
            if (cardStatus.Result.IsNotCompleted)
                return cardStatus.Result;

            // Any status code other than "I" means there is nothing to wait for.
            if (cardStatus.CardStatus != "I")
                return ResultType.Completed;

            var result0 = await WaitForCardRemovalAsync(false, Config.TransConfig.CardRemovalStatusCheckInterval).ConfigureAwait(false);
            if (result0.IsCompleted)
                return ResultType.Completed;

            Log.Write("ResetAndRemoveCard: Error. Failed to wait for the card removal.", LogLevel.Error);
            return result0;
        }

        /// <summary>
        /// The context is created on first access and kept in _transactionContext. Every handler
        /// below then works on that same instance through this property.
        /// </summary>
        [NotNull]
        private TransactionContext TransactionContext => _transactionContext ?? (_transactionContext = new TransactionContext());

        /// <summary>
        /// The property has its own lock. ParseCardStatusMessage takes that lock around its read,
        /// cancel, dispose and clear, and because C# locks are reentrant the nested setter call
        /// inside it works.
        /// </summary>
        public override CancellationTokenSource FormEntryResponseWaitCancel
        {
            get { lock (_formEntryResponseWaitCancelLock) return _formEntryResponseWaitCancel; }
            protected set { lock (_formEntryResponseWaitCancelLock) _formEntryResponseWaitCancel = value; }
        }

        /// <summary>
        /// Form entry messages arrive as unsolicited messages and are added here. Being a
        /// BlockingCollection, a reader can block until OnUnsolicitedMessage adds one.
        /// </summary>
        private BlockingCollection<MessageTemplate> FormEntryResponseQueue => _formEntryResponseQueue;

        //----------------------------------------------------------------------------
        //     Unsolicited message handling
        //----------------------------------------------------------------------------

        private async void OnUnsolicitedMessage(object sender, ResponseMessageEventArgs eventArgs)
        {
            try
            {
                // A message that is not a MessageTemplate, including null, is logged and dropped.
                var responseMessage = eventArgs.ResponseMessage;
                var response = responseMessage as MessageTemplate;

                if (response == null)
                {
                    Log.Write("Error. The unsolicited response response is of the wrong type '" + (responseMessage != null ? responseMessage.GetType().ToString() : "[null]") + "', the only accepted type is 'MessageTemplate'", LogLevel.Error);
                    return;
                }

                var messageId = response.Id;
                // Only the status and transaction preparation handlers are awaited. The others run
                // synchronously, and any Id not listed here is ignored without a log entry.
                switch (messageId)
                {
                    case "M33_01_EMV_STATUS_RES": await OnStatusMessageAsync(response).ConfigureAwait(false); return;
                    case "M09_RES_CARD_STATUS":   ParseCardStatusMessage(response); return;
                    case "M33_05_EMV_AUTHORIZATION_CONFIRMATION": OnAuthConfirmMessage(response); return;
                    case "M10_HARD_RESET": OnHardResetMessage(); return;
                    case "M33_03_EMV_AUTHORIZATION_REQUEST": OnAuthRequestMessage(response); return;
                    case "M33_02_EMV_TRANSACTION_PREPARATION_RESPONSE": await OnTxnPrepResponseMessageAsync(response).ConfigureAwait(false); return;
                    case "M24_FORM_ENTRY":
                        FormEntryResponseQueue.Add(response);
                        return;
                }
            }

            finally
            {
            }
        }

        /// <summary>
        /// Applies a terminal status message. A removed or faulty card releases the removal and
        /// authorization waiters, and the parsed state replaces TransactionContext.State.
        /// </summary>
        private async Task OnStatusMessageAsync(MessageTemplate response)
        {
            try
            {
                TerminalState state;
                lock (TransactionContextLock)
                {
                    // If the parse result is null, the message is dropped and the previous State
                    // is kept.
                    state = ParseTerminalStateMessage(response);
                    if (state == null)
                        return;

                    // Both Removed and Problem are treated as a card removal. The waiters are
                    // signalled before the new state is stored, but all of it happens under the
                    // same lock.
                    if (state.CardStatus == CardStatusType.Removed
                     || state.CardStatus == CardStatusType.Problem)
                    {
                        OnCardRemovalDetectedByStatusCmd();
                    }

                    TransactionContext.State = state;
                }

                // The status callback is awaited after the lock is released, since C# does not
                // allow await inside a lock block.
                await UpdateStatusAsync(state.IngenicoTransactionStep).ConfigureAwait(false);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Forwards selected device steps to the transaction's status callback. The callback is
        /// copied under the lock and called outside it, and nothing happens when no callback is
        /// set.
        /// </summary>
        private async Task UpdateStatusAsync(IngenicoTransactionStep step)
        {
            Func<string, Task> onStatusUpdate;
            lock (TransactionContextLock)
            {
                onStatusUpdate = TransactionContext.OnStatusUpdate;
            }

            if (onStatusUpdate == null)
                return;

            // Both OfflinePinEntry and SelectingAid show the PIN entry text, taken from the
            // default locale rather than the transaction's selected locale. Every other step shows
            // nothing.
            switch (step)
            {
                case IngenicoTransactionStep.OfflinePinEntry:
                case IngenicoTransactionStep.SelectingAid:
                    await onStatusUpdate(Locale.Default().PosPinEntry).ConfigureAwait(false);
                    return;
            }
        }

        /// <summary>
        /// Marks the card as removed in every field that waiters check, and sets CardRemovedEvent
        /// and AuthRequestOrError. OnStatusMessageAsync calls it while holding
        /// TransactionContextLock, so a woken waiter that reads under that lock sees all four
        /// values.
        /// </summary>
        private void OnCardRemovalDetectedByStatusCmd()
        {
            try
            {
                TransactionContext.ReadCardExitType = ReadCardExitType.CardRemoved;
                TransactionContext.CardRemovedEvent.Set();
                TransactionContext.TotalConfirmStatus = ConfirmStatus.CardRemoved;
                TransactionContext.AuthRequestOrError.Set();
            }

            finally
            {
            }
        }

        /// <summary>
        /// Stores the card type, transaction code and card status from a card status message. Any
        /// status other than Inserted is handled as a removal, which also cancels a pending form
        /// entry wait.
        /// </summary>
        private void ParseCardStatusMessage(MessageTemplate response)
        {
            try
            {
                lock (TransactionContextLock)
                {
                    var state = TransactionContext.State;
                    var rootNode = response.RootNode;
                    // The transaction code uses the card status mapping, and an unknown code
                    // throws ArgumentOutOfRangeException out of this method. For example, "03"
                    // gives Refund here but VoidReturn in GetTransactionCode.
                    TransactionContext.CardPhysicalType = GetCardPhysicalType(rootNode, "P09_RES_CARD_TYPE");
                    state.TransactionCode = GetCardStatusTransactionCode(rootNode, "P09_RES_TRANSACTION_TYPE");
                    state.CardStatus = ParseEnum<CardStatusType>(rootNode, "P09_RES_CARD_STATUS");

                    if (state.CardStatus == CardStatusType.Inserted)
                        return;

                    TransactionContext.ReadCardExitType = ReadCardExitType.CardRemoved;
                    TransactionContext.CardRemovedEvent.Set();
                    TransactionContext.TotalConfirmStatus = ConfirmStatus.CardRemoved;
                    TransactionContext.AuthRequestOrError.Set();

                    // The token source is cancelled, disposed and then cleared under its own lock,
                    // so no other access through the property can see a disposed source between
                    // those steps.
                    lock (_formEntryResponseWaitCancelLock)
                    {
                        var formEntryResponseWaitCancel = FormEntryResponseWaitCancel;
                        if (formEntryResponseWaitCancel == null)
                            return;

                        formEntryResponseWaitCancel.Cancel();
                        formEntryResponseWaitCancel.Dispose();
                        FormEntryResponseWaitCancel = null;
                    }
                }
            }

            finally
            {
            }
        }

        /// <summary>
        /// Applies an authorization confirmation. It records that the message arrived, merges its
        /// EMV tags into the context, derives the exit type and contactless outcome, and in its
        /// finally block maps the exit type to TotalConfirmStatus and releases the three waiters.
        /// </summary>
        private void OnAuthConfirmMessage(MessageTemplate responseData)
        {
            try
            {
                lock (TransactionContextLock)
                {
                    TransactionContext.IsReceived3305 = true;

                    var statusCodeAndTags = GetStatusCodeAndTags(responseData, "P33_05_RES_STATUS", "P33_05_RES_EMV_TAG");
                    var exit = statusCodeAndTags.Item1;
                    TransactionContext.ReadCardExitType = exit;
                    // Tags are merged only when the message carried some. A nonzero status yields
                    // null tags from GetStatusCodeAndTags, and the InProgress exit is kept.
                    if (statusCodeAndTags.Item2 != null && statusCodeAndTags.Item2.Length != 0)
                    {
                        var tags = TransactionContext.EmvTags;
                        TransactionContext.EmvTags = tags == null ? statusCodeAndTags.Item2 : tags.MergeParameters(statusCodeAndTags.Item2).ToArray();

                        // The exit type is derived again from tag "1010", read as ASCII bytes, and
                        // overrides the value returned by GetStatusCodeAndTags.
                        var exitValue = statusCodeAndTags.Item2.GetParameter("1010");
                        if (exitValue != null)
                        {
                            exit = GetReadCardExitType(Encoding.ASCII.GetString((byte[])exitValue.Value.Value));
                            TransactionContext.ReadCardExitType = exit;
                        }

                        // Tag "1012", when present, sets ContactlessOutcome. Without it the
                        // earlier outcome stays in place.
                        var outcomeValue = statusCodeAndTags.Item2.GetParameter("1012");
                        if (outcomeValue != null)
                        {
                            TransactionContext.ContactlessOutcome = GetContactlessOutcome(Encoding.ASCII.GetString((byte[])outcomeValue.Value.Value));
                        }
                    }

                    // Only CardRemoved changes the card state here. GoodRead and every other exit
                    // type leave it as it is.
                    switch (exit)
                    {
                        case ReadCardExitType.GoodRead:
                            break;

                        case ReadCardExitType.CardRemoved:
                            TransactionContext.State.CardStatus = CardStatusType.Removed;
                            TransactionContext.CardRemovedEvent.Set();
                            break;
                    }
                }
            }

            finally
            {
                // This block runs after the lock is released, even if parsing throws. For example,
                // exit Timeout gives TotalConfirmStatus Timeout, while GoodRead keeps the previous
                // value, such as Accepted set earlier by a hard reset.
                ConfirmStatus confirmStatus;
                switch (TransactionContext.ReadCardExitType)
                {
                    case ReadCardExitType.CardRemoved:
                        confirmStatus = ConfirmStatus.CardRemoved;
                        break;

                    case ReadCardExitType.Timeout:
                        confirmStatus = ConfirmStatus.Timeout;
                        break;

                    case ReadCardExitType.ApplicationBlocked:
                        confirmStatus = ConfirmStatus.ApplicationBlocked;
                        break;

                    case ReadCardExitType.Cancelled:
                        confirmStatus = ConfirmStatus.Cancelled;
                        break;

                    default:
                        confirmStatus = TransactionContext.TotalConfirmStatus;
                        break;
                }

                TransactionContext.TotalConfirmStatus = confirmStatus;
                // All three events are set on every path, so waiters on initialization,
                // confirmation or authorization are released whatever the message contained.
                TransactionContext.TxnInitFinished.Set();
                TransactionContext.AuthConfirmEvent.Set();
                TransactionContext.AuthRequestOrError.Set();
            }
        }

        /// <summary>
        /// Waits for CardRemovedEvent with the given timeout, then sets TxnInitFinished. The wait's
        /// result is not examined.
        /// </summary>
        private async Task WaitCardRemovalAndFinishInitTxnAsync(int cardRemovalMessageTimeout)
        {
            await WaitForEventAsync(TransactionContext.CardRemovedEvent, "TransactionContext.CardRemovedEvent", cardRemovalMessageTimeout).ConfigureAwait(false);
            TransactionContext.TxnInitFinished.Set();
        }

        [NotNull]
        private static Tuple<ReadCardExitType, Parameter[]> GetStatusCodeAndTags([NotNull] MessageTemplate responseData, [NotNull] string statusCodeId, [NotNull] string tagsId)
        {
            // A nonzero message status returns InProgress with null tags, so callers keep
            // InProgress and skip all tag handling.
            var messageStatus = GetStatusCode(responseData, statusCodeId);
            if (messageStatus != 0)
                return new Tuple<ReadCardExitType, Parameter[]>(ReadCardExitType.InProgress, null);

            // The tag values listed under tagsId are parsed as TLV parameters, and tag "1010" is
            // then looked up among them.
            var tags = Tlv.ParseIngenico(responseData.RootNode.GetValueList<string>(tagsId)).ToArray();
            var authorizationConfirmationCodes = tags.Where(tag => tag.Id == "1010").ToArray();

            // Without a "1010" tag the read counts as GoodRead, and the parsed tags are still
            // returned.
            if (authorizationConfirmationCodes.Length == 0)
                return new Tuple<ReadCardExitType, Parameter[]>(ReadCardExitType.GoodRead, tags);

            // Only the first "1010" tag is used. A value that is not a byte array gives InProgress
            // with no tags.
            var authorizationConfirmationCodeBytes = authorizationConfirmationCodes[0].Value as byte[];
            return authorizationConfirmationCodeBytes == null
                ? new Tuple<ReadCardExitType, Parameter[]>(ReadCardExitType.InProgress, null)
                : new Tuple<ReadCardExitType, Parameter[]>(GetReadCardExitType(Encoding.ASCII.GetString(authorizationConfirmationCodeBytes)), tags);
        }

        /// <summary>
        /// A hard reset message sets the total to Accepted and releases the authorization waiter.
        /// </summary>
        private void OnHardResetMessage()
        {
            try
            {
                lock (TransactionContextLock)
                {
                    TransactionContext.TotalConfirmStatus = ConfirmStatus.Accepted;
                    TransactionContext.AuthRequestOrError.Set();
                }
            }

            finally
            {
            }
        }

        /// <summary>
        /// Applies an authorization request. It records the exit type, merges any EMV tags, and
        /// marks the card removed whenever tag "1010" is present; its finally block always clears
        /// TotalConfirmStatus to None and releases AuthRequestOrError.
        /// </summary>
        private void OnAuthRequestMessage(MessageTemplate responseData)
        {
            try
            {
                lock (TransactionContextLock)
                {
                    var statusCodeAndTags = GetStatusCodeAndTags(responseData, "P33_03_REQ_STATUS", "P33_03_REQ_EMV_TAG");
                    var exit = statusCodeAndTags.Item1;
                    TransactionContext.ReadCardExitType = exit;
                    if (statusCodeAndTags.Item2 == null || statusCodeAndTags.Item2.Length == 0)
                        return;

                    var tags = TransactionContext.EmvTags;
                    TransactionContext.EmvTags = tags == null ? statusCodeAndTags.Item2 : tags.MergeParameters(statusCodeAndTags.Item2).ToArray();

                    var exitValue = statusCodeAndTags.Item2.GetParameter("1010");
                    if (exitValue == null)
                        return;

                    exit = GetReadCardExitType(Encoding.ASCII.GetString((byte[])exitValue.Value.Value));
                    TransactionContext.ReadCardExitType = exit;

                    // Any "1010" tag marks the card as removed and sets CardRemovedEvent, whatever
                    // exit type the tag maps to.
                    TransactionContext.State.CardStatus = CardStatusType.Removed;
                    TransactionContext.CardRemovedEvent.Set();
                }
            }

            finally
            {
                TransactionContext.TotalConfirmStatus = ConfirmStatus.None;
                TransactionContext.AuthRequestOrError.Set();
            }
        }

        /// <summary>
        /// Applies a transaction preparation response. After tags are merged, a "1010" tag that is
        /// not a removal leads to a wait for card removal before initialization is marked finished.
        /// Every path ends by setting TxnInitFinished.
        /// </summary>
        private async Task OnTxnPrepResponseMessageAsync(MessageTemplate response)
        {
            try
            {
                lock (TransactionContextLock)
                {
                    var statusCodeAndTags = GetStatusCodeAndTags(response, "P33_02_RES_STATUS", "P33_02_RES_EMV_TAG");
                    var exit = statusCodeAndTags.Item1;
                    TransactionContext.ReadCardExitType = exit;
                    // When there are no tags, or no "1010" tag, the method returns without
                    // waiting, and only the finally block sets TxnInitFinished.
                    if (statusCodeAndTags.Item2 == null || statusCodeAndTags.Item2.Length == 0)
                        return;

                    var tags = TransactionContext.EmvTags;
                    TransactionContext.EmvTags = tags == null ? statusCodeAndTags.Item2 : tags.MergeParameters(statusCodeAndTags.Item2).ToArray();

                    var exitValue = statusCodeAndTags.Item2.GetParameter("1010");
                    if (exitValue == null)
                        return;

                    exit = GetReadCardExitType(Encoding.ASCII.GetString((byte[])exitValue.Value.Value));
                    TransactionContext.ReadCardExitType = exit;

                    if (exit == ReadCardExitType.CardRemoved)
                    {
                        TransactionContext.State.CardStatus = CardStatusType.Removed;
                        TransactionContext.CardRemovedEvent.Set();
                        return;
                    }
                }

                // The wait runs after the lock is released, so removal messages handled meanwhile
                // can take TransactionContextLock and set CardRemovedEvent.
                await WaitCardRemovalAndFinishInitTxnAsync((int)RalteRenConfig.CardRemovalMessageTimeout).ConfigureAwait(false);
            }
            finally
            {
                TransactionContext.TxnInitFinished.Set();
            }
        }

        /// <summary>
        /// Maps the device's two-character transaction type, where "--" is Unknown and "00" to "03"
        /// map as listed. Any other value throws ArgumentOutOfRangeException naming the node and
        /// the value.
        /// </summary>
        private static TransactionCodeType GetTransactionCode([NotNull] TemplateNode rootNode, [NotNull] string nodeName)
        {
            var transactionType = rootNode.GetVariableNodeValueRef<string>(nodeName);
            switch (transactionType)
            {
                case "--": return TransactionCodeType.Unknown;
                case "00": return TransactionCodeType.Purchase;
                case "01": return TransactionCodeType.Refund;
                case "02": return TransactionCodeType.Void;
                case "03": return TransactionCodeType.VoidReturn;

                default:
                    throw new ArgumentOutOfRangeException(nameof(rootNode), "The value of the parameter " + nodeName.ToQuoted() + " is " + transactionType.ToQuoted() + " is unknown.");
            }
        }

        /// <summary>
        /// Card status messages use their own numbering, where "00" is Unknown and "02" is Void but
        /// "03" is Refund. Any other value throws ArgumentOutOfRangeException.
        /// </summary>
        private static TransactionCodeType GetCardStatusTransactionCode([NotNull] TemplateNode rootNode, [NotNull] string nodeName)
        {
            var transactionType = rootNode.GetVariableNodeValueRef<string>(nodeName);
            switch (transactionType)
            {
                case "00": return TransactionCodeType.Unknown;
                case "01": return TransactionCodeType.Purchase;
                case "02": return TransactionCodeType.Void;
                case "03": return TransactionCodeType.Refund;
                case "04": return TransactionCodeType.VoidReturn;

                default:
                    throw new ArgumentOutOfRangeException(nameof(rootNode), "The value of the parameter " + nodeName.ToQuoted() + " is " + transactionType.ToQuoted() + " is unknown.");
            }
        }
    }
}
