/*
 * Implements the terminal's device operations on top of message exchanges: start-up, polling,
 * resets, raw passthrough, block-wise file writes, tones, screen and form display,
 * transaction-step handling, card and PIN reads, the two EMV GEN AC stages, numeric, text and
 * signature entries, and receipts. Most operations call SendAsync with a request message name and
 * an optional response name. They take the result from Item1 and read reply fields from Item2
 * through GetField. The EMV methods share TransactionContext, always read or reset under
 * TransactionContextLock, and wait on its AuthRequestOrError and AuthConfirmEvent events.
 * InitDeviceAsync stores the unit data and the model-dependent settings in RalteRenConfig, which
 * later calls such as DownloadBytesAsync read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using DeviceFramework;
using DeviceFramework.BinaryParser;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using HalInterface;
using NorlaZa;

namespace RalteRen
{
    /// <summary>
    /// The device API that HalBase drives, over the terminal's messages.
    /// </summary>
    public partial class RalteRenApi
    {
        /// <summary>
        /// Bytes of file data sent in one write message.
        /// </summary>
        private const int FileBlockSize = 512;

        #region Device

        /// <summary>
        /// Reads the unit data, sets up the model's settings and the device configuration, and
        /// brings the terminal online with the welcome form.
        /// </summary>
        public override async Task<InitDeviceResponse> InitDeviceAsync(CancellationToken ctx)
        {
            // The unit data comes first because the model-dependent settings and the device
            // configuration below are both built from it.
            var unitData = await GetUnitDataAsync(ctx).ConfigureAwait(false);
            if (unitData.Result.IsNotCompleted)
                return new InitDeviceResponse { Result = unitData.Result };

            // The supported-model check below reads RalteRenConfig only after it has been
            // configured from this unit data.
            RalteRenConfig.ConfigureDeviceDependentSettings(unitData, null);
            RalteRenConfig.UnitData = unitData;
            if (RalteRenConfig.DeviceSystemType == DeviceSystemType.Unknown)
                return new InitDeviceResponse { Result = new ResultType(CommandStatusType.Rejected, "The device model '" + unitData.Device + "' is not supported.") };

            // The make comes from the ini file and falls back to the manufacturer reported by the
            // terminal. The application version fills both firmware version fields.
            var deviceConfig = new DeviceConfig(Config.Ini)
            {
                DeviceMake = Config.Ini.GetString("Device", "make", unitData.Manufacture),
                DeviceModel = unitData.Device,
                DeviceSerialNumber = unitData.UnitSerialNumber,
                DeviceFirmwareVersion = unitData.ApplicationVersion,
                DeviceFirmwareFullVersion = unitData.ApplicationVersion,
                DeviceOsVersion = unitData.OsVersion,
                DeviceCanPrint = RalteRenConfig.DeviceCanPrint,
                IsDeviceSupportSignature = RalteRenConfig.IsDeviceSupportSignature
            };

            // The screen is cleared only if going online completed. The returned result is from
            // whichever step ran last, and the device configuration is returned even when that
            // result is a failure.
            var result = await GoOnlineAsync().ConfigureAwait(false);
            if (result.IsCompleted)
                result = await ClearScreenAsync().ConfigureAwait(false);
            return new InitDeviceResponse { Result = result, DeviceConfig = deviceConfig };
        }

        public override async Task<ResultType> DevicePollingAsync()
        {
            // Only the result of the status exchange is used; the reply's content is not
            // inspected.
            var reply = await SendAsync(nameof(DevicePollingAsync), "M11_STATUS", "M11_STATUS_RESPONSE", ResponseTimeoutMs, CancellationToken.None).ConfigureAwait(false);
            return reply.Item1;
        }

        public override async Task<ResultType> RebootAsync()
        {
            // No response message name and a zero timeout are passed, as for the hard reset below.
            var reply = await SendAsync(nameof(RebootAsync), "M97_REBOOT", null, 0, CancellationToken.None).ConfigureAwait(false);
            return reply.Item1;
        }

        /// <summary>
        /// Hard reset (10): the terminal drops what it is doing and shows its first form.
        /// </summary>
        public override async Task<ResultType> RestartAsync()
        {
            var reply = await SendAsync(nameof(RestartAsync), "M10_HARD_RESET", null, 0, CancellationToken.None).ConfigureAwait(false);
            // The transaction context is reset whatever the reset message returned, under the same
            // lock the EMV methods use to read it.
            lock (TransactionContextLock)
            {
                TransactionContext.Reset();
            }
            return reply.Item1;
        }

        /// <summary>
        /// Sends the bytes as a message; with a response wanted, the terminal's next message is
        /// the response (for an optional one, none within the delay is fine).
        /// </summary>
        public override async Task<PassthroughResponse> PassthroughAsync(byte[] commandData, bool waitForResponse, bool isResponseOptional, int optionalResponseDelay)
        {
            // The handler finalizes the command as Completed as soon as any message has been
            // received as its response, so the terminal's next message ends the wait.
            EventHandler handler = (sender, args) =>
            {
                var command = (ICommand)sender;
                if (command.GetLastResponse<MessageTemplate>() != null)
                    command.SetFinalized(CommandStatusType.Completed);
            };
            // Without a wanted response the handler is null and the response counts as optional. A
            // delay of zero or less falls back to ResponseTimeoutMs, and null data is sent as an
            // empty array.
            var cmd = await ProcessCommandAsync(nameof(PassthroughAsync), "PASSTHROUGH", waitForResponse ? handler : null,
                !waitForResponse || isResponseOptional, optionalResponseDelay > 0 ? optionalResponseDelay : ResponseTimeoutMs,
                null, CancellationToken.None, new Parameter("P_DATA", commandData ?? new byte[0])).ConfigureAwait(false);
            // With no response received, the returned Response is null.
            var response = cmd.GetLastResponse<MessageTemplate>();
            return new PassthroughResponse
            {
                Result = cmd.Result,
                Response = response == null ? null : response.RootNode.GetVariableNodeValueRef<byte[]>("P_DATA", isRequired: false)
            };
        }

        /// <summary>
        /// Writes the file in blocks (62); each block must be acknowledged with status 0.
        /// </summary>
        public override async Task<ResultType> DownloadBytesAsync(string fileName, byte[] fileData, int attempts, CancellationToken ctx)
        {
            // This is ceiling division with a floor of one block: 1024 bytes give 2 blocks, 1025
            // give 3, and an empty file still gives one empty block.
            var blocks = Math.Max(1, (fileData.Length + FileBlockSize - 1) / FileBlockSize);
            for (var block = 0; block < blocks; block++)
            {
                // Only the last chunk can be shorter than FileBlockSize.
                var chunk = fileData.Skip(block * FileBlockSize).Take(FileBlockSize).ToArray();
                ResultType result = null;
                // An attempts value below 1 is treated as 1. Retries repeat only the current
                // block, never the earlier ones.
                for (var attempt = 0; attempt < Math.Max(1, attempts); attempt++)
                {
                    var reply = await SendAsync(nameof(DownloadBytesAsync), "M62_FILE_WRITE", "M62_FILE_WRITE_RESPONSE", ResponseTimeoutMs, ctx,
                        new Parameter("P62_REQ_FILE_NAME", fileName),
                        new Parameter("P62_REQ_BLOCK", block == 0 ? (blocks == 1 ? "S" : "F") : block == blocks - 1 ? "L" : "D"),
                        new Parameter("P62_REQ_DATA", chunk.ToHex())).ConfigureAwait(false);
                    result = reply.Item1;
                    // An exchange that completed but reports a status other than "0" is turned
                    // into a rejection, so it is retried like a failed exchange.
                    if (result.IsCompleted && GetField(reply.Item2, "P62_RES_STATUS") != "0")
                        result = new ResultType(CommandStatusType.Rejected, "Writing " + fileName + " failed, status " + GetField(reply.Item2, "P62_RES_STATUS"));
                    if (result.IsCompleted)
                        break;
                }
                // Once every attempt failed, the last failure is returned and the remaining blocks
                // are not sent.
                if (result.IsNotCompleted)
                    return result;
                // The configured pause follows every acknowledged block, the last one included.
                await DelayAsync(RalteRenConfig.DelayBetweenUploadPackets, "DelayBetweenUploadPackets").ConfigureAwait(false);
            }
            return ResultType.Completed;
        }

        public override Task<ResultType> UploadFileAsync(string fileName, byte[] fileContent = null, object parameters = null, Func<int, int, Task> progressCallback = null)
        {
            // A null content is written as an empty file, with a single attempt per block.
            return DownloadBytesAsync(fileName, fileContent ?? new byte[0], 1, CancellationToken.None);
        }

        public override async Task<ResultType> SoundToneAsync(ToneType tone, int interval = 0, int repetitions = 1)
        {
            // With repetitions of zero or less no tone is sent and Completed is returned. The
            // interval is waited only between tones, never before the first.
            for (var i = 0; i < repetitions; i++)
            {
                if (i > 0)
                    await DelayAsync(interval, "Tone interval").ConfigureAwait(false);
                // The tone goes out as the numeric value of the enum.
                var reply = await SendAsync(nameof(SoundToneAsync), "M90_TONE", null, 0, CancellationToken.None,
                    new Parameter("P90_REQ_TONE", ((int)tone).ToString(CultureInfo.InvariantCulture))).ConfigureAwait(false);
                if (reply.Item1.IsNotCompleted)
                    return reply.Item1;
            }
            return ResultType.Completed;
        }

        public override async Task<ResultType> ClearScreenAsync()
        {
            // The default locale is used, not a transaction's selected one.
            var locale = Locale.Default();
            var result = await DisplayFormAsync(locale.FormWelcome, true, true, locale, new FormElement(FormElementType.Text, "PROMPTLINE1", locale.Welcome)).ConfigureAwait(false);
            return result.Result;
        }

        #endregion

        #region Transaction events

        /// <summary>
        /// Sets the terminal up for the step: the amount before card entry, a reset at the end,
        /// offline on disconnect.
        /// </summary>
        public override async Task<ResultType> OnTransactionEventAsync(TransactionStep step, TransactionData txnData = null, CardData cardData = null)
        {
            switch (step)
            {
                case TransactionStep.BeginTransaction:
                    // Clearing the context before the soft reset keeps tags and events of an
                    // earlier transaction from being read in the new one.
                    lock (TransactionContextLock)
                    {
                        TransactionContext.Reset();
                    }
                    return await SoftResetAsync(SoftResetType.StopActionDoNotDisplayOffline).ConfigureAwait(false);
                case TransactionStep.ReadCardBegin:
                    // The amount is sent only when transaction data is given; otherwise the step
                    // simply completes.
                    return txnData == null ? ResultType.Completed : await OnUpdatedTotalAsync(step, txnData, cardData).ConfigureAwait(false);
                case TransactionStep.Signature:
                    // With null transaction data, the form, the message and the locale are all
                    // passed as null.
                    return await ShowStatusAsync(txnData?.SelectedLocale.FormSeveralLines, txnData?.SelectedLocale.PosSignatureEntry, txnData?.SelectedLocale).ConfigureAwait(false);
                case TransactionStep.SignatureCancelled:
                    return ResultType.Completed;
                case TransactionStep.EndTransaction:
                    return await ClearScreenAsync().ConfigureAwait(false);
                case TransactionStep.Disconnect:
                    var offline = await GoOfflineAsync().ConfigureAwait(false);
                    return offline.Result;
                default:
                    return ResultType.Completed;
            }
        }

        public override Task<ResultType> OnUpdatedTotalAsync(TransactionStep step, TransactionData txnData, CardData cardData = null)
        {
            // The amount sent excludes cashback. A total of 25.00 with 5.00 cashback sends 20.00
            // and 5.00, and with no cashback it sends the total and null.
            return SetAmountAsync(txnData.TotalAmount - (txnData.CashbackAmount ?? 0), txnData.CashbackAmount);
        }

        /// <summary>
        /// Shows the outcome on the terminal, waits for a chip card to be taken out and returns
        /// to the welcome form.
        /// </summary>
        public override async Task<ResultType> ProcessTransactionResultAsync(TransactionData txnData, CardData cardData, TransactionResult txnResult, string deviceMessage,
            bool emvFlowBypassedToCapturePin = false, DeviceTransactionReply serverResponse = null, IReadOnlyCollection<Parameter> hostTags = null)
        {
            var locale = txnData.SelectedLocale;
            // A failure to show the outcome returns at once, before the tone and the card-removal
            // reset.
            var result = await ShowStatusAndDelayAsync(locale.FormSeveralLines, deviceMessage, locale).ConfigureAwait(false);
            if (result.IsNotCompleted)
                return result;
            if (Config.TransConfig.IsSoundOnTransactionResult)
                await SoundToneAsync(txnResult.IsApproved() ? ToneType.Success : ToneType.Error).ConfigureAwait(false);
            return await ResetAndRemoveCardAsync(cardData).ConfigureAwait(false);
        }

        public override async Task<ResultType> RemoveCardAsync(TransactionData txnData, CardData cardData)
        {
            // This waits for the card to be taken out, checking at the configured status interval.
            return await WaitForCardRemovalAsync(true, Config.TransConfig.CardRemovalStatusCheckInterval).ConfigureAwait(false);
        }

        #endregion

        #region Card

        public override Task<CardEntryResult> ReadCardAsync(TransactionData txnData, FallbackType fallback, string posCardEntryMessage)
        {
            return ReadCardImplAsync(txnData, fallback, false, posCardEntryMessage);
        }

        public override async Task<KeyedData> ReadKeyedCardAsync(TransactionData txnData)
        {
            // A keyed entry takes the same read path with the keyed flag set. The expiration date
            // is kept only when the read completed.
            var read = await ReadCardImplAsync(txnData, FallbackType.None, true, txnData.SelectedLocale.PosKeyedCardEntry).ConfigureAwait(false);
            return new KeyedData
            {
                Result = read.Result,
                PAN = read.PAN,
                ExpirationDate = read.Result.IsCompleted ? read.ExpirationDate : null
            };
        }

        /// <summary>
        /// Card data goes to the host in the clear: the terminal is set up without encryption.
        /// </summary>
        public override Task<EncryptedData> GetEncryptedDataAsync(TransactionData txnData, CardData cardData)
        {
            return Task.FromResult(new EncryptedData { Result = ResultType.Completed, Encryption = EncryptionType.NoEncryption });
        }

        public override async Task<EncryptedPinData> EnterPinAsync(TransactionData txnData, CardData cardData, int attemptNumber, bool pinBypassAllowed,
            string pinPrompt, string processingMessage, IReadOnlyCollection<Parameter> hostTags = null)
        {
            var pin = await GetPinAsync(cardData.Pan, pinPrompt).ConfigureAwait(false);
            if (pin.Result.IsCompleted)
            {
                // The PIN counts as online only when a PIN block came back. The processing message
                // is shown only after a completed entry.
                pin.IsOnlinePin = pin.PinBlock != null;
                await txnData.StatusUpdate(processingMessage).ConfigureAwait(false);
            }
            return pin;
        }

        /// <summary>
        /// Card type from the selected application: a common debit AID is debit, anything else
        /// credit.
        /// </summary>
        public override Task<CardTypeResponse> GetCardTypeAsync(TransactionData txnData, CardData cardData)
        {
            // A card with no selected AID is treated as credit.
            var cardType = cardData.SelectedAid != null && Config.TransConfig.IsCommonDebitAID(cardData.SelectedAid) ? CardType.Debit : CardType.Credit;
            return Task.FromResult(new CardTypeResponse { Result = ResultType.Completed, CardType = cardType });
        }

        #endregion

        #region EMV

        public override Task<TagsResponse> GetTagsAsync(IEnumerable<int> tagsToGet, Locale locale)
        {
            Parameter[] tags;
            lock (TransactionContextLock)
            {
                // The tags are copied out under the lock, so filtering below runs on a stable
                // array.
                tags = TransactionContext.EmvTags ?? new Parameter[0];
            }
            // Tag numbers become uppercase hex with at least two digits: 0x9F27 gives "9F27", 0x95
            // gives "95", 0x5 gives "05". They are matched ignoring case, keep the context's
            // order, and requested tags that are not present are left out.
            var wanted = new HashSet<string>(tagsToGet.Select(t => t.ToString("X2", CultureInfo.InvariantCulture)), StringComparer.OrdinalIgnoreCase);
            return Task.FromResult(new TagsResponse { Result = ResultType.Completed, Tags = tags.Where(t => wanted.Contains(t.Id)).ToList() });
        }

        /// <summary>
        /// The first GEN AC: the terminal asked for authorization (33.03) with the card's
        /// cryptogram in its tags.
        /// </summary>
        public override async Task<TransactionInitiationResponse> TransactionInitiationAsync(TransactionData txnData, CardData cardData, IEnumerable<int> emvTags = null)
        {
            // The wait happens outside the lock. The exit type and tags are read under it once the
            // event is set.
            await WaitForEventAsync(TransactionContext.AuthRequestOrError, "TransactionContext.AuthRequestOrError").ConfigureAwait(false);
            ReadCardExitType exit;
            Parameter[] tags;
            lock (TransactionContextLock)
            {
                exit = TransactionContext.ReadCardExitType;
                tags = TransactionContext.EmvTags ?? new Parameter[0];
            }
            // Any exit other than a good read is mapped to both a result and a card-read response
            // code, with no tags.
            if (exit != ReadCardExitType.GoodRead)
            {
                return new TransactionInitiationResponse
                {
                    Result = ReadCardExitTypeToResultType(exit, txnData.SelectedLocale),
                    ResponseCode = GetCardReadResult(exit)
                };
            }
            // The signature flag is set for plain signature and for either PIN-by-ICC method
            // combined with signature.
            var cvm = GetSelectedCvm(tags);
            return new TransactionInitiationResponse
            {
                Result = ResultType.Completed,
                ResponseCode = CardReadResultType.Success,
                CID = tags.GetParameterValue<byte[]>("9F27"),
                TVR = tags.GetParameterValue<byte[]>("95"),
                TSI = tags.GetParameterValue<byte[]>("9B"),
                PinResult = PinResultType.PinNotEntered,
                SignatureFlag = cvm == CvmMethodType.Signature || cvm == CvmMethodType.PinByIccPlainAndSig || cvm == CvmMethodType.PinByIccEncipheredAndSig,
                Tags = tags
            };
        }

        /// <summary>
        /// The second GEN AC: the host's answer goes to the terminal (33.04) and it confirms with
        /// the final cryptogram (33.05).
        /// </summary>
        public override async Task<TransactionCompletionResponse> TransactionCompletionAsync(TransactionData txnData, CardData cardData, TransactionResult transactionResult,
            decimal approvedAmount, IReadOnlyCollection<Parameter> hostTags)
        {
            // The host's 8A tag is used as is. Without one, the ASCII "00" or "05" is built from
            // approval, that is the bytes 0x30 0x30 or 0x30 0x35.
            var arc = hostTags.GetParameterValue<byte[]>("8A") ?? Encoding.ASCII.GetBytes(transactionResult.IsApproved() ? "00" : "05");
            var sendTags = new List<Parameter> { new Parameter("8A", arc) };
            // Besides the ARC, only tags 91, 71 and 72 from the host are forwarded. A null tag
            // list adds nothing here.
            sendTags.AddRange((hostTags ?? new Parameter[0]).Where(t => t.Id == "91" || t.Id == "71" || t.Id == "72"));

            lock (TransactionContextLock)
            {
                // The event is reset before the tags are sent, so a confirmation left from earlier
                // cannot satisfy the wait below.
                TransactionContext.AuthConfirmEvent.Reset();
            }
            var result = await SetTagDataAsync(TagDataCommandType.TagDataOnly, sendTags.ToArray(), TagDataFallbackType.None).ConfigureAwait(false);
            if (result.IsNotCompleted)
                return new TransactionCompletionResponse { Result = result };

            // The timeout setting is in seconds, so 30 becomes a wait of 30000 ms.
            await WaitForEventAsync(TransactionContext.AuthConfirmEvent, "TransactionContext.AuthConfirmEvent", Config.TransConfig.SendTransactionCompletionTimeout * 1000).ConfigureAwait(false);
            Parameter[] tags;
            lock (TransactionContextLock)
            {
                // An unset event after the wait means the terminal never confirmed in time, which
                // is reported as NoResponse.
                if (!TransactionContext.AuthConfirmEvent.IsSet)
                    return new TransactionCompletionResponse { Result = new ResultType(CommandStatusType.NoResponse, "The terminal did not confirm the authorization") };
                tags = TransactionContext.EmvTags ?? new Parameter[0];
            }
            return new TransactionCompletionResponse
            {
                Result = ResultType.Completed,
                AC = tags.GetParameterValue<byte[]>("9F26"),
                CID = tags.GetParameterValue<byte[]>("9F27"),
                TVR = tags.GetParameterValue<byte[]>("95"),
                TSI = tags.GetParameterValue<byte[]>("9B"),
                ARC = arc,
                Tags = tags
            };
        }

        #endregion

        #region Entries

        /// <summary>
        /// A numeric entry on the terminal (21) in cents.
        /// </summary>
        private async Task<AmountResponse> GetAmountEntryAsync(string formName, string prompt, string name)
        {
            // Zero is passed as the timeout, and the form-entry cancel token is passed instead of
            // a caller's token.
            var reply = await SendAsync(nameof(GetAmountEntryAsync), "M21_NUMERIC_INPUT", "M21_NUMERIC_INPUT_RESPONSE", 0, FormEntryCancelToken(),
                new Parameter("P21_REQ_FORM_NAME", formName ?? ""), new Parameter("P21_REQ_PROMPT", prompt ?? "")).ConfigureAwait(false);
            if (reply.Item1.IsNotCompleted)
                return new AmountResponse { Result = reply.Item1, Name = name };
            // Any exit type other than "0" is reported as a cancelled entry.
            if (GetField(reply.Item2, "P21_RES_EXIT_TYPE") != "0")
                return new AmountResponse { Result = new ResultType(CommandStatusType.Cancelled, "The entry was cancelled"), Name = name };
            long cents;
            // The input is in cents: "1250" gives 12.50. A value that fails to parse leaves cents
            // at 0, so the amount is 0.00 with a Completed result.
            Int64.TryParse(GetField(reply.Item2, "P21_RES_INPUT"), NumberStyles.Integer, CultureInfo.InvariantCulture, out cents);
            return new AmountResponse { Result = ResultType.Completed, Amount = cents / 100m, Name = name };
        }

        public override Task<AmountResponse> GetTipAsync(TransactionData txnData, CardData cardData = null)
        {
            return GetAmountEntryAsync(txnData.SelectedLocale.FormTipEntry, txnData.SelectedLocale.TipEntryPrompt, "Tip");
        }

        public override Task<AmountResponse> GetCashbackAsync(TransactionData txnData, CardData cardData = null)
        {
            return GetAmountEntryAsync(txnData.SelectedLocale.FormCashback, txnData.SelectedLocale.CashbackEntryPrompt, "Cashback");
        }

        private async Task<EntryResponse> GetTextEntryAsync(string formName, string prompt)
        {
            var reply = await SendAsync(nameof(GetTextEntryAsync), "M27_ALPHA_INPUT", "M27_ALPHA_INPUT_RESPONSE", 0, FormEntryCancelToken(),
                new Parameter("P27_REQ_FORM_NAME", formName ?? ""), new Parameter("P27_REQ_PROMPT", prompt ?? "")).ConfigureAwait(false);
            if (reply.Item1.IsNotCompleted)
                return new EntryResponse { Result = reply.Item1 };
            // Only exit type "0" yields the typed text; anything else is a cancellation with no
            // data.
            return GetField(reply.Item2, "P27_RES_EXIT_TYPE") == "0"
                ? new EntryResponse { Result = ResultType.Completed, Data = GetField(reply.Item2, "P27_RES_INPUT") }
                : new EntryResponse { Result = new ResultType(CommandStatusType.Cancelled, "The entry was cancelled") };
        }

        public override Task<EntryResponse> GetZipAsync(TransactionData txnData)
        {
            return GetTextEntryAsync(txnData.SelectedLocale.FormZipEntry, txnData.SelectedLocale.EnterZipPrompt);
        }

        public override Task<EntryResponse> GetAddressAsync(TransactionData txnData)
        {
            return GetTextEntryAsync(txnData.SelectedLocale.FormAddressEntry, txnData.SelectedLocale.EnterAddressPrompt);
        }

        /// <summary>
        /// The signature as the terminal captured it: the block count from the signature message
        /// (20), then each block read as a variable.
        /// </summary>
        public override async Task<EntryResponse> GetSignatureAsync(TransactionData txnData, CancellationToken ctx = default(CancellationToken))
        {
            var locale = txnData.SelectedLocale;
            return await CaptureSignatureAsync(locale.FormSignature, locale.SignaturePrompt, ctx).ConfigureAwait(false);
        }

        private async Task<EntryResponse> CaptureSignatureAsync(string formName, string prompt, CancellationToken ctx)
        {
            // The signature message yields how many blocks the captured image was split into.
            var blocks = await GetSignatureBlocksAsync(formName, prompt, ctx).ConfigureAwait(false);
            if (blocks.Result.IsNotCompleted)
                return new EntryResponse { Result = blocks.Result };
            var signature = new StringBuilder();
            for (var block = 0; block < blocks.SignatureBlocksCount; block++)
            {
                // Block n is read from variable 700 + n. Three blocks read variables 700, 701 and
                // 702 and join their values in that order. Any failed read discards what was
                // gathered.
                var data = await GetVariableAsync((700 + block).ToString(CultureInfo.InvariantCulture)).ConfigureAwait(false);
                if (data.Result.IsNotCompleted)
                    return new EntryResponse { Result = data.Result };
                signature.Append(data.Value);
            }
            return new EntryResponse { Result = ResultType.Completed, Data = signature.ToString() };
        }

        #endregion

        #region Receipt and forms

        public override Task<ResultType> PrintReceiptAsync(string receiptXml, bool printDouble, Locale locale)
        {
            // The receipt must be well-formed XML, since XElement.Parse throws on anything else
            // before printing starts.
            return Receipt.PrintAsync(this, RalteRenConfig, XElement.Parse(receiptXml), printDouble, Log, locale);
        }

        /// <summary>
        /// Shows the form with the property values; with a response type, waits for the first
        /// entry on it.
        /// </summary>
        public override async Task<FormEventData> DisplayFormAsync(string formName, FormResponseType responseType, params FormProperty[] properties)
        {
            // Pending entries are drained first so an entry from an earlier form is not taken as
            // the answer to this one.
            while (_formEntryResponseQueue.TryTake(out _))
            {
            }
            var elements = properties.Select(p => new FormElement(FormElementType.Text, p.ControlId, p.Value)).ToArray();
            var shown = await DisplayFormAsync(formName, true, responseType == FormResponseType.None, Locale.Default(), elements).ConfigureAwait(false);
            // With no response type, or when the form could not be shown, the method returns
            // without waiting.
            if (shown.Result.IsNotCompleted || responseType == FormResponseType.None)
                return new FormEventData { Result = shown.Result, FormName = formName };

            MessageTemplate entry;
            var token = FormEntryCancelToken();
            try
            {
                // The blocking Take runs on a pool thread. Cancelling the form-entry token makes
                // it throw OperationCanceledException, which becomes a Cancelled result.
                entry = await Task.Run(() => _formEntryResponseQueue.Take(token)).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return new FormEventData { Result = new ResultType(CommandStatusType.Cancelled, "Cancelled"), FormName = formName };
            }
            return new FormEventData
            {
                Result = ResultType.Completed,
                FormName = formName,
                ControlType = GetField(entry, "P24_RES_CONTROL_TYPE"),
                ControlId = GetField(entry, "P24_RES_KEY"),
                ControlData = GetField(entry, "P24_RES_DATA")
            };
        }

        public override Task<ResponseSession> CreateFormSessionAsync(Func<IResponse<DeviceFormReplyBase>, Task> deviceFormReplyCallback)
        {
            return Task.FromResult<ResponseSession>(new FormSession(CmdQueue, Log, deviceFormReplyCallback));
        }

        public override async Task<EntryResponse> FormUpdatePropertiesCaptureSignatureAsync(string formName, params FormProperty[] properties)
        {
            // The first property with a non-null value supplies the prompt, or null when there is
            // none.
            var prompt = properties.FirstOrDefault(p => p.Value != null)?.Value;
            return await CaptureSignatureAsync(formName, prompt, CancellationToken.None).ConfigureAwait(false);
        }

        public override async Task<EntryResponse> UpdateFormPropertiesAsync(params FormProperty[] properties)
        {
            // No form name is given, and the second flag is false where DisplayFormAsync passes
            // true. Each property becomes a text element keyed by its control id.
            var shown = await DisplayFormAsync(null, false, true, Locale.Default(),
                properties.Select(p => new FormElement(FormElementType.Text, p.ControlId, p.Value)).ToArray()).ConfigureAwait(false);
            return new EntryResponse { Result = shown.Result };
        }

        public override async Task<EntryResponse> AddFormListItemsAsync(bool isClearList, params FormListItem[] listItems)
        {
            var shown = await DisplayFormAsync(null, isClearList, true, Locale.Default(),
                listItems.Select(i => new FormElement(FormElementType.Text, i.ControlId, i.Index + " " + i.Text)).ToArray()).ConfigureAwait(false);
            return new EntryResponse { Result = shown.Result };
        }

        /// <summary>
        /// Turns each form entry the terminal sends (24) into a form reply for the POS.
        /// </summary>
        private sealed class FormSession : ResponseSession
        {
            /// <summary>
            /// This callback receives each form reply that ProcessResponse passes on.
            /// </summary>
            private readonly Func<IResponse<DeviceFormReplyBase>, Task> _callback;

            public FormSession(ICommandQueue cmdQueue, ILogger log, Func<IResponse<DeviceFormReplyBase>, Task> callback)
                : base(cmdQueue, log)
            {
                _callback = callback;
            }

            protected override object ProcessMessage(MessageTemplate respData)
            {
                // Only form-entry messages produce a reply; for any other message null is
                // returned.
                if (respData.Id != "M24_FORM_ENTRY")
                    return null;
                return new DeviceFormReply
                {
                    response = "Success",
                    responsecode = "0",
                    description = "Success",
                    ExitType = GetField(respData, "P24_RES_KEY")
                };
            }

            protected override void ProcessResponse(object respData)
            {
                var reply = (DeviceFormReplyBase)respData;
                // The callback is started on a pool thread and not awaited, so ProcessResponse
                // returns at once.
                Task.Run(() => _callback(Response<DeviceFormReplyBase>.Success(reply)));
            }
        }

        #endregion
    }
}
