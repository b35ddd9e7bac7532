/*
 * Obtains a surcharge, convenience fee or BIN count for a card that has been read, by asking the
 * payment server, and runs the confirmation steps around those lookups. The Start…TaskAsync
 * methods decide whether a fee lookup applies and notify the device API. They then store the
 * lookup task on the transaction data without awaiting it, so the server call runs while the
 * transaction goes on; ConfirmConvenienceFeeAsync later awaits the fee task and asks for
 * confirmation. Through the task fields and flags they check, the two Start methods never start
 * both lookups. All three server requests take card data through GetTrackInfo, and the logged
 * requests have the password, PAN and track data masked.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using TaldeTo;
using NorlaZa;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using DeviceFramework;
using BinCountEventHandler = NorlaZa.BinCountEventHandler;
using static System.Environment;

namespace HalInterface
{
    public abstract partial class HalBase
    {
        /// <summary>
        /// Decides whether a surcharge must be fetched and, if so, starts the fetch unawaited and
        /// stores it in TaskGetSurcharge. Returns Completed both when the lookup is skipped and
        /// when it has started. A non-completed result comes only from OnTransactionResultAsync,
        /// after a rejected contactless surcharge or a failed device event.
        /// </summary>
        private async Task<ResultType> StartSurchargeTaskAsync(HalTransactionData txnData, CardData cardData)
        {
            // (3.1.26) Do not obtain surcharge if..
            if (!txnData.IsSurchargeEnabled || txnData.TaskGetConvFee != null || txnData.HasSurcharge || txnData.HasConvFee || txnData.IsConvFeeEnabled)
            {
                // The skip covers these cases: surcharging is off, a convenience fee lookup was
                // already started, convenience fees are enabled, or a surcharge or fee is already
                // present. This keeps the surcharge lookup from running alongside the convenience
                // fee lookup.
                Log.Write("StartSurchargeTask: Surcharge retrieval skipped.", LogLevel.Information);
                return ResultType.Completed;
            }
            // The flag is set from IsContactless, so it is true for any contactless entry mode.
            bool isEmv = cardData.PosEntryMode.IsContactless();
            // A contactless read whose chip returned a decline cryptogram ends here with
            // Completed, so no surcharge is fetched for it.
            if (isEmv && IsCtlsChipDecline(cardData))
            {
                Log.Write("StartSurchargeTask: Surcharge retrieval skipped.", LogLevel.Information);
                return ResultType.Completed;
            }
            Locale locale = txnData.SelectedLocale;
            // Quick Chip reads, and configs that allow a contactless surcharge, pass this check.
            // Otherwise the config chooses between rejecting the transaction with the contactless
            // surcharge message and continuing without a surcharge.
            if (isEmv && !cardData.IsQuickChip && !Config.TransConfig.IsAllowSurchargeOnCtls)
            {
                if (Config.TransConfig.IsCancelIfCtlsSurcharge)
                {
                    Log.Write("StartSurchargeTask: Error. Surcharge have to be charged, but it is impossible for the contactless, the tap has been already made at this point. The parameter CancelIfCtlsSurcharge indicates to stop the transaction.", LogLevel.Error);
                    return await DeviceApi.OnTransactionResultAsync(TransactionStep.StartSurchargeTask, new ResultType { Code = CommandStatusType.Rejected, Message = locale.PosSurchargeOnContactless }, locale.TransactionError, txnData, null).ConfigureAwait(false);
                }
                else
                {
                    Log.Write("StartSurchargeTask: Surcharge have to be charged, but it is impossible for the contactless, the tap has been already made at this point. The parameter IsCancelIfCtlsSurcharge indicates to continue with the transaction without surcharge.", LogLevel.Error);
                    return ResultType.Completed;
                }
            }
            // The device API is told before the lookup starts. A non-completed answer becomes the
            // step's final result, and no server call is made.
            ResultType result = await DeviceApi.OnTransactionEventAsync(TransactionStep.StartSurchargeTask, txnData, cardData).ConfigureAwait(false);
            if (result.IsNotCompleted)
            {
                Log.Write("StartSurchargeTask: Error. Wait for the deferred amounts has failed. " + result, LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.StartSurchargeTask, result, GetDeviceErrorMessage(result.Code, locale), txnData, null).ConfigureAwait(false);
            }
            // Not awaited: the server call runs in the background and its AmountResponse is taken
            // from TaskGetSurcharge later. Because this field is now non-null,
            // StartConvenienceFeeTaskAsync will skip its own lookup.
            txnData.TaskGetSurcharge = GetSurchargeAmountAsync(txnData, cardData);
            return ResultType.Completed;
        }

        /// <summary>
        /// Retrieves a surcharge amount from the Payment Server asynchronously.
        /// </summary>
        /// <param name="txnData">Common data associated with the transaction.</param>
        /// <param name="cardData">The card data read from the device.</param>
        /// <returns>The structure that includes a result of retriving the surcharge amount, the resulting amount and a message given from the server.</returns>
        private async Task<AmountResponse> GetSurchargeAmountAsync(HalTransactionData txnData, CardData cardData)
        {
            CardTrackInfoType trackInfo;
            // Any exception while reading card data becomes a Rejected AmountResponse carrying the
            // exception message instead of a faulted task.
            try { trackInfo = GetTrackInfo(cardData); }
            catch (Exception e) { return new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = e.Message } }; }

            TaldeTo.Transact.GetSurchargeReply reply;
            try
            {
                DeviceTransactionRequest t = txnData.Request;
                // Tags come from trackInfo when it has them. Otherwise the card's response list is
                // serialized as TLV, and an empty string is sent when there is no entry data or no
                // list.
                string emvTags = (trackInfo.EmvTags != string.Empty) ? trackInfo.EmvTags : ((cardData.CardEntryData != null && cardData.CardEntryData.ResponseList != null) ? Tlv.ToTlvString(cardData.CardEntryData.ResponseList) : "");
                // cardpresent is "no" only for a keyed entry that has a keyed response whose
                // IsCardPresent is false or still null. Swiped, inserted and tapped cards, and
                // keyed cards confirmed as present, send "yes".
                var request = new TaldeTo.Transact.GetSurchargeRequest
                {
                    username = t.username,
                    password = t.password,
                    clientid = t.clientid,
                    siteid = t.siteid,
                    cardnumber = trackInfo.Pan,
                    trackdata = trackInfo.TrackData,
                    emvtags = emvTags,
                    encryption_type = cardData.EncryptedCardData != null ? cardData.EncryptedCardData.Encryption.ToString() : "",
                    gateid = t.gateid,
                    transtype = t.transtype,
                    cardpresent = (cardData.KeyedEntryResponse != null && cardData.PosEntryMode == CardEntryMode.Keyed && !(cardData.KeyedEntryResponse.IsCardPresent ?? false)) ? "no" : "yes",
                    amount = t.amount
                };
                // The password, PAN and track data are replaced by *** before the serialized
                // request is logged.
                Log.Write("HalInterface.GetSurchargeAmount: Raw request to the server: " + HideSecrets(request.Serialize(), t.password, trackInfo.Pan, trackInfo.TrackData), LogLevel.Communication);
                reply = await Processing.GetSurchargeAsync(request, 30000);
            }
            catch (Exception e) { return new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to obtain surcharge. " + e.Message } }; }
            // Reached only when the request succeeded; exceptions from building or sending it were
            // already turned into a Rejected response prefixed "Unable to obtain surcharge".
            Log.Write("HalInterface.GetSurchargeAmount: Server response: " + NewLine + reply.recvdata, LogLevel.Communication);

            Locale locale = txnData.SelectedLocale;
            string message = reply.surcharge_message;
            // A "Fail" response does not stop the transaction: it yields Completed with amount 0
            // and keeps the server's message. Any other text that is not "Success" is a rejection
            // carrying reply.description.
            if (reply.response.Equals("Fail", StringComparison.OrdinalIgnoreCase))
            {
                Log.Write($"GetSurchargeAmount: Error. GetSurcharge returned the code Fail, Message: " + message.ToQuoted() + "; The surcharge will be considered to be 0, transaction continue.", LogLevel.Error);
                return new AmountResponse { Result = ResultType.Completed, Amount = 0, Name = locale.SurchargeName, Message = message };
            }
            if (!reply.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
                return new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to obtain surcharge. " + reply.description } };
            // Parsing uses the invariant culture with NumberStyles.Number, so "1,234.50" gives
            // 1234.50 and "2.95" gives 2.95 whatever the device locale. Text such as "2.95%" fails
            // and yields a Rejected response quoting the raw value.
            return decimal.TryParse(reply.surcharge, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount) ?
                new AmountResponse { Result = ResultType.Completed, Amount = amount, Name = locale.SurchargeName, Message = message } :
                new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = "Failed to parse surcharge value " + reply.surcharge.ToQuoted() + " obtained from the server to decimal." } };
        }

        /// <summary>
        /// Replaces every occurrence of each non-empty secret with ***; for example, text
        /// "user=abc&amp;pw=xyz" with secret "xyz" becomes "user=abc&amp;pw=***". Null or empty
        /// secrets are skipped because String.Replace throws on an empty search string. Null or
        /// empty text is returned unchanged.
        /// </summary>
        private static string HideSecrets(string text, params string[] secrets)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            foreach (string secret in secrets)
                if (!string.IsNullOrEmpty(secret))
                    text = text.Replace(secret, "***");
            return text;
        }

        private CardTrackInfoType GetTrackInfo(CardData cardData)
        {
            // Encrypted data is used only when the device is configured as encrypted and the
            // card's blob actually holds encrypted data. In every other case the clear values are
            // used, even on an encrypted device.
            return (Config.DeviceConfig.IsDeviceEncrypted && cardData.EncryptedCardData != null && cardData.EncryptedCardData.IsBlobContainEncryptedData) ? GetEncryptedTrackInfo(cardData) : GetUnencryptedTrackInfo(cardData);
        }

        /// <summary>
        /// Only keyed, MSR and contactless MSD reads carry track data, which is taken from Blob1 of
        /// the encrypted card data. Every other entry mode, chip reads included, gets an all-empty
        /// result, so callers fall back to the TLV response list for tags. EncryptedCardData must
        /// be non-null for those three modes.
        /// </summary>
        public CardTrackInfoType GetEncryptedTrackInfo(CardData cardData)
        {
            switch (cardData.PosEntryMode)
            {
                case CardEntryMode.Keyed:
                case CardEntryMode.Msr:
                case CardEntryMode.ContactlessMsd:
                    return new CardTrackInfoType(string.Empty, cardData.EncryptedCardData.Blob1, string.Empty);
            }
            return new CardTrackInfoType(string.Empty, string.Empty, string.Empty);
        }

        /// <summary>
        /// Chip reads send no PAN or track data, and keyed entries send only the PAN. Every other
        /// mode sends tracks 1, 2 and 3 joined in that order, where a null track adds nothing. The
        /// default branch throws if CardEntryData is null, and each caller catches that and reports
        /// a failure.
        /// </summary>
        private static CardTrackInfoType GetUnencryptedTrackInfo(CardData cardData)
        {
            switch (cardData.PosEntryMode)
            {
                case CardEntryMode.ContactEmv:
                case CardEntryMode.ContactlessEmv:
                    return new CardTrackInfoType(string.Empty, string.Empty, string.Empty);
                case CardEntryMode.Keyed:
                    return new CardTrackInfoType(cardData.Pan, string.Empty, string.Empty);
                default:
                    return new CardTrackInfoType(string.Empty, cardData.CardEntryData.Track1 + cardData.CardEntryData.Track2 + cardData.CardEntryData.Track3, string.Empty);
            }
        }

        /// <summary>
        /// Reads EMV tag 9F27, the cryptogram information data. It reports a decline only when the
        /// tag is exactly one byte and CID marks it as an AAC; a missing or wrongly sized tag
        /// counts as no decline.
        /// </summary>
        private static bool IsCtlsChipDecline(CardData cardData)
        {
            byte[] b = cardData.CardEntryData.GetTagValue("9F27");
            return b != null && b.Length == 1 && (new CID(b[0])).IsAAC;
        }

        /// <summary>
        /// Collects the result started by StartConvenienceFeeTaskAsync and, when a fee is due, asks
        /// for confirmation and pushes the new totals. The fee task is awaited here, so this step
        /// must run after the start step. When no task was started, the server amount is reset to
        /// zero before TotalConvFee is read.
        /// </summary>
        private async Task<ResultType> ConfirmConvenienceFeeAsync(HalTransactionData txnData, CardData cardData)
        {
            Locale locale = txnData.SelectedLocale;
            // Await the deferred charges
            if (txnData.TaskGetConvFee != null)
            {
                // A failed lookup stops the transaction here. A server "Fail", by contrast,
                // arrives as Completed with a zero server amount and lets the step continue.
                AmountResponse g = await txnData.TaskGetConvFee.ConfigureAwait(false);
                ResultType result = g.Result;
                if (result.IsNotCompleted)
                {
                    Log.Write("ConfirmConvenienceFee: Error. Unable to obtain convenience fee from the server. " + result, LogLevel.Error);
                    return await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmConvenienceFee, result, GetDeviceErrorMessage(result.Code, locale), txnData, null).ConfigureAwait(false);
                }
                // The server amount, message and name are copied onto the transaction data before
                // TotalConvFee is read below, so the total reflects this lookup.
                txnData.ServerConvFeeAmount = g.Amount;
                txnData.ChargeMessage = g.Message;
                txnData.ChargeName = g.Name;
            }
            else
                txnData.ServerConvFeeAmount = decimal.Zero;
            decimal totalCharge = txnData.TotalConvFee;
            // Skip confirmation if amount zero or quick chip transaction when not instructed to confirm
            if (totalCharge == decimal.Zero || (cardData.IsQuickChip && !Config.TransConfig.QuickChipConfirmConvenienceFee))
            {
                Log.Write("ConfirmCharge: Convenience fee confirmation skipped.", LogLevel.Information);
                return ResultType.Completed;
            }
            // Ask confirmation
            await OnStatusUpdateAsync(locale.PosConfirmConvenienceFee).ConfigureAwait(false);
            // The status goes both to this class's listeners and to the transaction's own status
            // callback, before the device API event that handles the confirmation.
            await txnData.StatusUpdate(locale.PosConfirmConvenienceFee).ConfigureAwait(false);
            // A non-completed confirmation ends the step through OnTransactionResultAsync, with a
            // device error message chosen by its code.
            ResultType r = await DeviceApi.OnTransactionEventAsync(TransactionStep.ConfirmConvenienceFee, txnData, cardData).ConfigureAwait(false);
            if (r.IsNotCompleted)
            {
                Log.Write("ConfirmConvenienceFee: Error. Convenience fee confirmation has failed. " + r, LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmConvenienceFee, r, GetDeviceErrorMessage(r.Code, locale), txnData, null).ConfigureAwait(false);
            }
            // Update total because the for ConvenienceFee application the total will be updated accordingly
            OnTotalsUpdate(txnData);
            // OnTotalsUpdate runs first, so the new total is already on txnData when
            // OnUpdatedTotalAsync reports it to the device API.
            ResultType r2 = await DeviceApi.OnUpdatedTotalAsync(TransactionStep.ConfirmConvenienceFee, txnData, null).ConfigureAwait(false);
            if (r2.IsNotCompleted)
            {
                Log.Write("ConfirmConvenienceFee: Error. Tip entry failed. " + r2, LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmConvenienceFee, r2, GetDeviceErrorMessage(r2.Code, locale), txnData, null).ConfigureAwait(false);
            }
            // The total is formatted with two decimals in the invariant culture, so 2.5 is logged
            // as $2.50.
            Log.Write("ConfirmConvenienceFee: Convenience fee confirmed. Amount: $" + totalCharge.ToString("0.00", CultureInfo.InvariantCulture), LogLevel.Information);
            return ResultType.Completed;
        }

        /// <summary>
        /// Mirrors StartSurchargeTaskAsync for the convenience fee: it makes the same contactless
        /// decline and contactless policy checks and sends the same device event. It then stores
        /// the unawaited lookup in TaskGetConvFee for ConfirmConvenienceFeeAsync to await. Since
        /// the surcharge start skips whenever convenience fees are enabled, these two methods never
        /// start both lookups.
        /// </summary>
        private async Task<ResultType> StartConvenienceFeeTaskAsync(HalTransactionData txnData, CardData cardData)
        {
            // (3.1.26) Do not obtain convenience fee if either is true:
            //   - Convenience fee is not enabled.
            //   - RequestConvFeeAmount is set (that is to say, the application supplies the amount itself).
            //   - Surcharge task is started.
            if (!txnData.IsConvFeeEnabled || txnData.RequestConvFeeAmount != null || txnData.TaskGetSurcharge != null)
            {
                Log.Write("StartConvenienceFeeTask: Convenience fee retrieval skipped.", LogLevel.Information);
                return ResultType.Completed;
            }
            bool isEmv = cardData.PosEntryMode.IsContactless();
            if (isEmv && IsCtlsChipDecline(cardData))
            {
                Log.Write("StartConvenienceFeeTask: Convenience fee retrieval skipped.", LogLevel.Information);
                return ResultType.Completed;
            }
            Locale locale = txnData.SelectedLocale;
            // The contactless policy here uses its own pair of settings, IsAllowConvFeeOnCtls and
            // IsCancelIfCtlsConvFee, which are separate from the surcharge ones.
            if (isEmv && !cardData.IsQuickChip && !Config.TransConfig.IsAllowConvFeeOnCtls)
            {
                if (Config.TransConfig.IsCancelIfCtlsConvFee)
                {
                    Log.Write("StartConvenienceFeeTask: Error. Convenience fee have to be charged, but it is impossible for the contactless, the tap has been already made at this point. The parameter CancelIfCtlsConvenienceFee indicates to stop the transaction.", LogLevel.Error);
                    return await DeviceApi.OnTransactionResultAsync(TransactionStep.StartConvenienceFeeTask, new ResultType { Code = CommandStatusType.Rejected, Message = locale.PosConvenienceFeeOnContactless }, locale.TransactionError, txnData, null).ConfigureAwait(false);
                }
                else
                {
                    Log.Write("StartConvenienceFeeTask: Convenience fee have to be charged, but it is impossible for the contactless, the tap has been already made at this point. The parameter IsCancelIfCtlsSurcharge indicates to continue with the transaction without surcharge.", LogLevel.Error);
                    return ResultType.Completed;
                }
            }
            ResultType result = await DeviceApi.OnTransactionEventAsync(TransactionStep.StartConvenienceFeeTask, txnData, cardData).ConfigureAwait(false);
            if (result.IsNotCompleted)
            {
                Log.Write("StartConvenienceFeeTask: Error. Wait for the deferred amounts has failed. " + result, LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.StartConvenienceFeeTask, result, GetDeviceErrorMessage(result.Code, locale), txnData, null).ConfigureAwait(false);
            }
            // Stored unawaited. ConfirmConvenienceFeeAsync awaits it, and a non-null value also
            // makes StartSurchargeTaskAsync skip.
            txnData.TaskGetConvFee = GetConvenienceFeeAmountAsync(txnData, cardData);
            return ResultType.Completed;
        }

        /// <summary>
        /// Retrieves a convenience fee amount from the Payment Server asynchronously.
        /// </summary>
        /// <param name="txnData">Common data associated with the transaction.</param>
        /// <param name="cardData">The card data read from the device.</param>
        /// <returns>The structure that includes a result of retriving the convenience fee amount, the resulting amount and a message given from the server.</returns>
        private async Task<AmountResponse> GetConvenienceFeeAmountAsync(HalTransactionData txnData, CardData cardData)
        {
            CardTrackInfoType trackInfo;
            // As in the surcharge lookup, a failure to read card data becomes a Rejected response
            // instead of a faulted task.
            try { trackInfo = GetTrackInfo(cardData); }
            catch (Exception e) { return new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = e.Message } }; }

            TaldeTo.Transact.GetConvenienceFeeReply reply;
            try
            {
                DeviceTransactionRequest t = txnData.Request;
                // Unlike the surcharge request, emvtags is sent as null rather than an empty
                // string when there is no entry data.
                string emvTags = (trackInfo.EmvTags != string.Empty) ? trackInfo.EmvTags : ((cardData.CardEntryData != null) ? Tlv.ToTlvString(cardData.CardEntryData.ResponseList) : null);
                CardEntryMode posEntryMode = cardData.PosEntryMode;
                CvmMethodType? currentCvm = cardData.CardEntryData?.SelectedCvm;
                // The pin field says whether a PIN was entered. With no selected CVM, swiped,
                // keyed and contactless MSD reads count a PIN only for cards detected as Debit,
                // and every other mode sends "no".
                string pinEntered;
                if (currentCvm != null)
                {
                    // A plaintext PIN verified by the chip counts as entered only on contact
                    // reads. The enciphered, online and PIN-plus-signature methods always count.
                    // Any other CVM value counts as not entered.
                    switch (currentCvm.Value)
                    {
                        case CvmMethodType.PinByIccPlain:
                            pinEntered = cardData.PosEntryMode.IsContactless() ? "no" : "yes"; break;
                        case CvmMethodType.PinOnlineEnciphered:
                        case CvmMethodType.PinByIccEnciphered:
                        case CvmMethodType.PinByIccPlainAndSig:
                        case CvmMethodType.PinByIccEncipheredAndSig:
                            pinEntered = "yes"; break;
                        default:
                            pinEntered = "no"; break;
                    }
                }
                else if (posEntryMode == CardEntryMode.Msr || posEntryMode == CardEntryMode.Keyed || posEntryMode == CardEntryMode.ContactlessMsd)
                    pinEntered = (cardData.DetectedCardType == CardType.Debit) ? "yes" : "no";
                else
                    pinEntered = "no";
                string paymentType;
                // EBT cash and food cards map to ebtcard and gift cards to giftcard; every other
                // card type sends an empty payment type.
                if (cardData.DetectedCardType == CardType.EbtCash || cardData.DetectedCardType == CardType.EbtFood) paymentType = "ebtcard";
                else if (cardData.DetectedCardType == CardType.Gift) paymentType = "giftcard";
                else paymentType = "";
                // recurring is always "no", and cardpresent follows the same keyed-entry rule as
                // the surcharge request.
                var request = new TaldeTo.Transact.GetConvenienceFeeRequest
                {
                    username = t.username,
                    password = t.password,
                    clientid = t.clientid,
                    siteid = t.siteid,
                    cardnumber = trackInfo.Pan,
                    trackdata = trackInfo.TrackData,
                    emvtags = emvTags,
                    encryption_type = cardData.EncryptedCardData != null ? cardData.EncryptedCardData.Encryption.ToString() : "",
                    gateid = t.gateid,
                    paymenttype = paymentType,
                    cardpresent = (cardData.KeyedEntryResponse != null && cardData.PosEntryMode == CardEntryMode.Keyed && !(cardData.KeyedEntryResponse.IsCardPresent ?? false)) ? "no" : "yes",
                    amount = t.amount,
                    recurring = "no",
                    pin = pinEntered
                };
                Log.Write("HalInterface.GetConvenienceFeeAmount: Raw request to the server: " + HideSecrets(request.Serialize(), t.password, trackInfo.Pan, trackInfo.TrackData), LogLevel.Communication);
                reply = await Processing.GetConvenienceFeeAsync(request, 30000);
            }
            catch (Exception e) { return new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to obtain convenience fee. " + e.Message } }; }
            Log.Write("HalInterface.GetConvenienceFeeAmount: Server response: " + NewLine + reply.recvdata, LogLevel.Communication);

            // Unlike the surcharge, the returned Name is the server's receipt label rather than
            // the locale's name, on the "Fail" path as well.
            string receiptLabel = reply.conveniencefee_receiptlabel;
            string message = reply.conveniencefee_message;
            // "Fail" means a zero fee and the transaction continues. Any other response that is
            // not "Success" is rejected, and a Success value is parsed with the same invariant
            // rules as the surcharge.
            if (reply.response.Equals("Fail", StringComparison.OrdinalIgnoreCase))
            {
                Log.Write($"GetConvenienceFeeAmount: Error. GetConvenienceFee returned the code Fail, Message: " + message.ToQuoted() + "; The convenience fee will be considered to be 0, transaction continue.", LogLevel.Error);
                return new AmountResponse { Result = ResultType.Completed, Amount = 0, Name = receiptLabel, Message = message };
            }
            if (!reply.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
                return new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to obtain convenience fee. " + reply.description } };
            return decimal.TryParse(reply.conveniencefee, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount) ?
                new AmountResponse { Result = ResultType.Completed, Amount = amount, Name = receiptLabel, Message = message } :
                new AmountResponse { Result = new ResultType { Code = CommandStatusType.Rejected, Message = "Failed to parse convenience fee value " + reply.conveniencefee.ToQuoted() + " obtained from the server to decimal." } };
        }

        /// <summary>
        /// Fetches BIN statistics for the card and reports them only through BinCountObtained. With
        /// no subscriber it returns at once, without contacting the server. Exceptions while
        /// reading the card or calling the server are delivered to subscribers as failure results
        /// rather than thrown.
        /// </summary>
        private async Task GetBinCountAsync(HalTransactionData txnData, CardData cardData)
        {
            // The handler is copied to a local once, so the null check and every later invocation
            // use the same delegate even if subscribers change meanwhile.
            BinCountEventHandler e = BinCountObtained;
            if (e == null)
                return;
            CardTrackInfoType trackInfo;
            try { trackInfo = GetTrackInfo(cardData); }
            catch { await InvokeBinCountObtainedAsync(e, Result.Failure("Unable to obtain card data")); return; }
            TaldeTo.Transact.GetBINCountReply reply;
            try
            {
                DeviceTransactionRequest t = txnData.Request;
                string emvTags = (trackInfo.EmvTags != string.Empty) ? trackInfo.EmvTags : ((cardData.CardEntryData != null && cardData.CardEntryData.ResponseList != null) ? Tlv.ToTlvString(cardData.CardEntryData.ResponseList) : "");
                // Unlike the fee requests, this one sends no amount or cardpresent value.
                // transtype comes from the transaction type, and a null type is sent as an empty
                // string.
                var request = new TaldeTo.Transact.GetBINCountRequest
                {
                    username = t.username,
                    password = t.password,
                    clientid = t.clientid,
                    siteid = t.siteid,
                    cardnumber = trackInfo.Pan,
                    trackdata = trackInfo.TrackData,
                    emvtags = emvTags,
                    gateid = t.gateid,
                    encryption_type = cardData.EncryptedCardData != null ? cardData.EncryptedCardData.Encryption.ToString() : "",
                    transtype = txnData.TransactionType ?? "",
                };
                Log.Write("HalInterface.GetBinCountAsync: Raw request to the server: " + HideSecrets(request.Serialize(), t.password, trackInfo.Pan, trackInfo.TrackData), LogLevel.Communication);
                reply = await Processing.GetBINCountAsync(request, 30000);
            }
            catch (Exception ex)
            { await InvokeBinCountObtainedAsync(e, Result.Failure("An attempt to retrieve BIN count from the server resulted in an exception: " + ex.Message)); return; }
            Log.Write("HalInterface.GetBinCountAsync: Server response: " + NewLine + reply.recvdata.ToQuoted(), LogLevel.Communication);
            // Any response that is not "Success", including "Fail", is reported as a failure
            // carrying reply.description; there is no zero-count fallback here.
            if (!reply.response.Equals("Success", StringComparison.OrdinalIgnoreCase))
            { await InvokeBinCountObtainedAsync(e, Result.Failure(reply.description)); return; }
            // On success the counts are copied field by field, and the card's public info is
            // attached through the success overload.
            await InvokeBinCountObtainedAsync(e, new BinCount
            {
                Records = reply.NRecords,
                Debit = reply.DebitCount,
                Check = reply.CheckCount,
                Credit = reply.CreditCount,
                Prepaid = reply.PrepaidCount,
                Business = reply.BusinessCount,
                International = reply.InternationalCount,
                Gift = reply.GiftCount,
                Ebt = reply.EBTCount,
                Health = reply.HealthCount,
                Wic = reply.WICCount
            }, cardData);
        }

        /// <summary>
        /// Failure overload: the event carries only the result, with no counts and no card info.
        /// </summary>
        private async Task InvokeBinCountObtainedAsync(BinCountEventHandler binCountObtained, IResult result)
        {
            // The handler runs on a thread pool task and any exception it throws is swallowed, so
            // subscriber errors do not reach the transaction flow.
            try { await Task.Run(() => binCountObtained(this, new BinCountEventArgs(result, null, null))); }
            catch { /*ignore errors caused by the app trying to access the resource which has been disposed*/ }
        }

        /// <summary>
        /// Success overload: always reports Result.Success(), with card info built by
        /// GetCardPublicInfo, which is null when no card data is passed.
        /// </summary>
        private async Task InvokeBinCountObtainedAsync(BinCountEventHandler binCountObtained, IBinCount binCount = null, CardData cardData = null)
        {
            try { await Task.Run(() => binCountObtained(this, new BinCountEventArgs(Result.Success(), binCount, GetCardPublicInfo(cardData)))); }
            catch { /*ignore errors caused by the app trying to access the resource which has been disposed*/ }
        }

        /// <summary>
        /// Builds the card summary sent with BIN counts: brand, masked PAN, expiry, entry mode and
        /// fallback type. Expiry comes from the keyed response for keyed entries and from the card
        /// entry data otherwise. It is null when that source object is missing.
        /// </summary>
        private static ICardPublicInfo GetCardPublicInfo(CardData cardData)
        {
            if (cardData == null) return null;
            DateTime? expirationDate = cardData.PosEntryMode == CardEntryMode.Keyed ? cardData.KeyedEntryResponse?.ExpirationDate : cardData.CardEntryData?.ExpirationDate;
            return new CardPublicInfo
            {
                Brand = cardData.CardBrand.ToString(),
                MaskedPan = GetMaskedPan(cardData),
                ExpiryDate = expirationDate,
                EntryMode = cardData.PosEntryMode.ToString(),
                FallbackType = cardData.Fallback.ToString()
            };
        }

        /// <summary>
        /// Keeps only the last four PAN characters and replaces the rest with asterisks, so a
        /// ten-character PAN 1234567890 becomes ******7890. Null card data or a blank PAN gives an
        /// empty string, and a PAN of four characters or fewer is returned unchanged.
        /// </summary>
        private static string GetMaskedPan(CardData cardData)
        {
            if (cardData == null)
                return "";
            string pan = cardData.Pan;
            if (string.IsNullOrWhiteSpace(pan))
                return "";
            int length = pan.Length;
            if (length <= 4)
                return pan;
            return new string('*', length - 4) + pan.Substring(length - 4, 4);
        }

        /// <summary>
        /// Asks whether a keyed card is physically present. A non-keyed entry, or an IsCardPresent
        /// value that is already known, skips the question. The surcharge and convenience fee
        /// requests read this value to fill cardpresent, and a keyed entry whose answer is still
        /// null sends "no".
        /// </summary>
        private async Task<ResultType> ConfirmCardPresentAsync(TransactionData txnData, CardData cardData)
        {
            Locale locale = txnData.SelectedLocale;
            // Skip confirmation if the card was not keyed or the info has been already obtained
            if (cardData.PosEntryMode != CardEntryMode.Keyed || cardData.KeyedEntryResponse.IsCardPresent != null)
            {
                Log.Write("ConfirmCardPresent: Card present confirmation skipped.", LogLevel.Information);
                return ResultType.Completed;
            }
            await OnStatusUpdateAsync(locale.PosConfirmCardPresent).ConfigureAwait(false);
            await txnData.StatusUpdate(locale.PosConfirmCardPresent).ConfigureAwait(false);
            // IsCardPresent is read again after the device API event, so the log shows whatever
            // value the event left, or [unknown] while it stays null.
            ResultType r = await DeviceApi.OnTransactionEventAsync(TransactionStep.ConfirmCardPresent, txnData, cardData).ConfigureAwait(false);
            if (r.IsNotCompleted)
            {
                Log.Write("ConfirmCardPresent: Error. Convenience fee confirmation has failed. " + r, LogLevel.Error);
                return await DeviceApi.OnTransactionResultAsync(TransactionStep.ConfirmCardPresent, r, GetDeviceErrorMessage(r.Code, locale), txnData, null).ConfigureAwait(false);
            }
            Log.Write("ConfirmCardPresent: Card Present: " + (cardData.KeyedEntryResponse.IsCardPresent != null ? cardData.KeyedEntryResponse.IsCardPresent.Value.ToString() : "[unknown]"), LogLevel.Information);
            return ResultType.Completed;
        }
    }
}
