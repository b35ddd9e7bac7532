/*
 * Turns the result of a card read into the card details the rest of a transaction needs, with one
 * handler for each entry path: contact EMV, magnetic stripe, contactless MSD, contactless EMV and
 * keyed. Each handler reads the CardEntryResult already stored on the CardData and fills in the
 * fields that path can supply. These include service code, AUC, country code, locale, detected
 * card type and the cashback-prompt flag. The contact EMV handler may ask the device through
 * DeviceApi for missing EMV tags. The MSR, contactless MSD and keyed handlers may ask the customer
 * to pick a card type. Device failures become ErrorException carrying a localized device message.
 * Two static helpers map a card-read result or command status to localized POS and device texts
 * and read no instance state.
 */
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using NorlaZa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace HalInterface
{
    public abstract partial class HalBase : ITaldeToDevice, ITaldeToDeviceAsync, IDeviceFactory, ICommManager, IInteractive, IDisposable
    {
        /// <summary>
        /// Builds the POS and device message pair in two stages. A card-read result listed in the
        /// first switch wins outright. Otherwise the command status decides, with the POS side
        /// taking result.Message. Example: BadCardRead with status Cancelled still yields the
        /// chip-error pair, not the cancellation text.
        /// </summary>
        private static ReplyMessageType GetCardEntryErrorMessage(ResultType result, CardReadResultType cardReadResult, string deviceMessage, Locale locale)
        {
            switch (cardReadResult)
            {
                case CardReadResultType.ApplicationBlocked:
                    return new ReplyMessageType { Pos = locale.PosDeclinedAppBlocked, Device = locale.DeclinedAppBlocked };

                case CardReadResultType.BadCardRead:
                    return new ReplyMessageType { Pos = locale.PosChipError, Device = locale.BadCardRead };

                case CardReadResultType.ChipReaderFailure:
                    return new ReplyMessageType { Pos = locale.PosReaderError, Device = locale.ReaderError };

                case CardReadResultType.BadCard:
                    return new ReplyMessageType { Pos = locale.PosBadCard, Device = locale.BadCard };

                case CardReadResultType.TooManyBadSwipes:
                    return new ReplyMessageType { Pos = locale.PosTooManyBadSwipes, Device = locale.TooManyBadSwipes };

                case CardReadResultType.CardRemoved:
                    return new ReplyMessageType { Pos = locale.PosCardRemoved, Device = locale.CardRemoved };

                case CardReadResultType.TimedOut:
                    return new ReplyMessageType { Pos = locale.PosTimeoutError, Device = locale.TimeoutError };

                case CardReadResultType.CandidatesListEmpty:
                    return new ReplyMessageType { Pos = locale.PosCandidatesListEmpty, Device = locale.CandidatesListEmpty };

                case CardReadResultType.CancelledByCustomer:
                    return new ReplyMessageType { Pos = locale.PosTransactionCancelledByCustomer, Device = locale.TransactionCancelled };

                case CardReadResultType.CardNotSupported:
                    return new ReplyMessageType { Pos = locale.PosCardNotSupported, Device = locale.CardNotSupported };

                case CardReadResultType.CardExpired:
                    return new ReplyMessageType { Pos = locale.PosCardExpired, Device = locale.CardExpired };

                case CardReadResultType.CardBlocked:
                    return new ReplyMessageType { Pos = locale.PosCardBlocked, Device = locale.CardBlocked };

                case CardReadResultType.DeclinedByTerminal:
                    return new ReplyMessageType { Pos = locale.PosDeclinedByTerminal, Device = locale.DeclinedMessage };
            }

            // Reached for any card-read result not listed above, such as ContactlessError or
            // PdolRequired, which the description helper below does map; those fall back to the
            // status-based text.
            switch (result.Code)
            {
                case CommandStatusType.Cancelled:
                    return new ReplyMessageType { Pos = result.Message, Device = locale.TransactionCancelled };

                case CommandStatusType.CancelledByAttendant:
                    return new ReplyMessageType { Pos = result.Message, Device = locale.TransactionCancelledByAttendant };

                // No response and a lost connection share one message pair.
                case CommandStatusType.NoResponse:
                case CommandStatusType.ConnectionLost:
                    return new ReplyMessageType { Pos = result.Message, Device = locale.PosDeviceConnectionLost };

                default:

                    // A device-supplied message is preferred. Only a null deviceMessage falls back
                    // to the generic transaction error; an empty string is passed through as is.
                    return new ReplyMessageType { Pos = result.Message, Device = deviceMessage ?? locale.TransactionError };
            }
        }

        /// <summary>
        /// Handles a contact EMV read. Unlike the contactless handlers, a missing AUC, country code
        /// or additional terminal capabilities value is fetched from the device, and a value that
        /// fails to parse aborts the transaction with InvalidResponse.
        /// </summary>
        private async Task ProcessEmvCardDataAsync(TransactionData txnData, CardData cardData)
        {
            Locale locale = txnData.SelectedLocale;

            CardEntryResult cardEntryData = cardData.CardEntryData;

            // Brand and card type both come from the selected AID through configuration lookups,
            // with no device round trip.
            cardData.CardBrand = Config.TransConfig.GetBrandByRid(cardEntryData.SelectedAid);
            cardData.DetectedCardType = Config.ProcessorConfig.GetCardTypeByAID(cardData.SelectedAid);
            // A null service code from the card leaves ServiceCode null; an empty string is still
            // wrapped.
            cardData.ServiceCode = cardEntryData.ServiceCode != null ? new ServiceCodeData(cardEntryData.ServiceCode) : null;

            IReadOnlyCollection<Parameter> cardDataList = cardData.CardEntryData.ResponseList;

            byte[] aucBytes = null;
            byte[] cardCountryCodeBytes = null;
            byte[] addTermCapBytes = null;
            byte[] cardPrefLangBytes = null;

            // When ResponseList is null, all four values stay null, so all four tags are requested
            // from the device below.
            if (cardDataList != null)
            {
                aucBytes = cardDataList.GetParameterValue<byte[]>("9F07");
                cardCountryCodeBytes = cardDataList.GetParameterValue<byte[]>("5F28");
                addTermCapBytes = cardDataList.GetParameterValue<byte[]>("9F40");
                cardPrefLangBytes = cardDataList.GetParameterValue<byte[]>("5F2D");
            }

            // The device is queried only when at least one of AUC, country code or additional
            // capabilities is missing. The language tag joins that request if it is also absent,
            // but on its own it does not trigger a request. Example: with only 5F28 and 5F2D
            // missing, the request is [0x5F28, 0x5F2D].
            if (aucBytes == null || cardCountryCodeBytes == null || addTermCapBytes == null)
            {
                // Capacity 4 is the most tags this block can add.
                var requestTags = new List<int>(4);

                if (aucBytes == null)
                    requestTags.Add(0x9F07);

                if (cardCountryCodeBytes == null)
                    requestTags.Add(0x5F28);

                if (addTermCapBytes == null)
                    requestTags.Add(0x9F40);

                if (cardPrefLangBytes == null)
                    requestTags.Add(0x5F2D);

                TagsResponse tagsRet = await DeviceApi.GetTagsAsync(requestTags, locale).ConfigureAwait(false);

                ResultType retResult = tagsRet.Result;
                // Any result that is not completed aborts before parsing. Cancellation shows the
                // cancelled text on the device and every other failure shows the generic error.
                // The log lists each requested tag in hex.
                if (tagsRet.Result.IsNotCompleted)
                {
                    Log.Write($"HalInterface.ProcessEmvCardData: Error. Failed to retrieve 0x{string.Join(", 0x", requestTags.Select(tag => tag.ToHex()))} tags. {retResult.ToString()}", LogLevel.Error);
                    throw new ErrorException("2", "Error", retResult.Message, retResult.Code, retResult.IsCancelled ? locale.TransactionCancelled : locale.TransactionError, "E");
                }

                IReadOnlyCollection<Parameter> tags = tagsRet.Tags;

                // Values already read from the card are never overwritten. Tags the device still
                // omits stay null and are treated as absent by the parsing steps below.
                if (aucBytes == null)
                    aucBytes = tags.GetParameterValue<byte[]>("9F07");

                if (cardCountryCodeBytes == null)
                    cardCountryCodeBytes = tags.GetParameterValue<byte[]>("5F28");

                if (addTermCapBytes == null)
                    addTermCapBytes = tags.GetParameterValue<byte[]>("9F40");

                if (cardPrefLangBytes == null)
                    cardPrefLangBytes = tags.GetParameterValue<byte[]>("5F2D");
            }

            // Note. 5F2D - This field uses the ISO 639-1 two letter codes which represents the Language Code in this tag.
            cardData.SelectedLocale = cardPrefLangBytes != null ? Locale.Get(Encoding.ASCII.GetString(cardPrefLangBytes)) : txnData.SelectedLocale;

            // Each parse step below either leaves its field null for an absent tag or, on a parser
            // exception, logs it and rethrows as ErrorException with InvalidResponse. A malformed
            // tag therefore ends the transaction.
            try
            {
                cardData.Auc = aucBytes != null ? new AucData(aucBytes) : (AucData?)null;
            }
            catch (System.Exception e)
            {
                Log.Write("HalInterface.ProcessEmvCardData: Error. AUC parsing failed. " + e.Message, LogLevel.Error);

                throw new ErrorException("2", "Error", "Transaction failed. Error while parsing Application Usage Control data. " + e.Message,
                                         CommandStatusType.InvalidResponse, locale.TransactionError, "E");
            }

            try
            {
                cardData.CountryCode = cardCountryCodeBytes != null ? Emv.ParseCountryCode(cardCountryCodeBytes) : null;
            }
            catch (System.Exception e)
            {
                Log.Write("HalInterface.ProcessEmvCardData: Error. Country Code parsing failed. " + e.Message, LogLevel.Error);

                throw new ErrorException("2", "Error", "Transaction failed. invalid response from the device. Country code cannot be parsed. " + e.Message,
                                         CommandStatusType.InvalidResponse, locale.TransactionError, "E");
            }

            AdditionalTerminalCapabilities addTermCaps;

            try
            {
                // A zero-length capabilities value is treated like an absent one and gives null,
                // which switches cashback prompting off below.
                addTermCaps = addTermCapBytes != null && addTermCapBytes.Length != 0 ? AdditionalTerminalCapabilities.Parse(addTermCapBytes) : null;
            }
            catch (System.Exception e)
            {
                Log.Write("HalInterface.ProcessEmvCardData: Error. Terminal Additional Capabilities parsing failed. " + e.Message, LogLevel.Error);

                throw new ErrorException("2", "Error", "Transaction failed. invalid response from the device. Additional terminal capabilities cannot be parsed. " + e.Message,
                                         CommandStatusType.InvalidResponse, locale.TransactionError, "E");
            }

            // The prompt needs all of these: cashback enabled on the transaction, allowed for the
            // AID, allowed by the card's service code, country and AUC, and a capabilities value
            // with its cashback flag set. Example: everything true but addTermCaps null gives
            // false.
            bool isCashbackAllowedForAid = Config.ProcessorConfig.IsCashbackAllowedForAID(cardData.SelectedAid);
            bool isCashbackAwailableForCard = Emv.IsCardAllowCashback(cardData.ServiceCode, cardData.CountryCode, cardData.Auc, false);
            cardData.PromptForCashback = txnData.IsCashbackEnabled && isCashbackAwailableForCard && isCashbackAllowedForAid && addTermCaps != null && addTermCaps.Cashback; //10945.

            // Each input is logged separately, so a missing prompt can be traced to the condition
            // that blocked it.
            Log.Write($"ProcessEmvCardData: Cashback: Enabled: {txnData.IsCashbackEnabled}, Allowed by AID: {isCashbackAllowedForAid}, Allowed by AUC: {isCashbackAwailableForCard}, Allowed by Additional Term Capabilities: {(addTermCaps?.Cashback ?? false)}.", LogLevel.Information);
        }

        /// <summary>
        /// Handles a magnetic-stripe read. There is no chip data, so country code is set to empty,
        /// AUC to null and the default locale is used. The card type comes from the transaction's
        /// enabled tenders, configuration or a customer prompt, in that order.
        /// </summary>
        private async Task ProcessMsrCardDataAsync(TransactionData txnData, CardData cardData)
        {
            // The chained assignment stores the default locale on the card and also uses it for
            // every prompt and error in this method.
            Locale locale = cardData.SelectedLocale = Locale.Default();

            CardEntryResult cardEntryData = cardData.CardEntryData;

            cardData.CountryCode = string.Empty;            // MSR.
            cardData.Auc = null;                            // MSR.

            // An empty service code is skipped as well as a null one, and ServiceCode then keeps
            // whatever value it already had.
            if (string.IsNullOrEmpty(cardEntryData.ServiceCode) == false)
            {
                cardData.ServiceCode = new ServiceCodeData(cardEntryData.ServiceCode);
            }

            // A null or zero cashback amount counts as not requested.
            bool cashbackRequested = txnData.CashbackAmount != null && txnData.CashbackAmount != 0;
            // When cashback is requested but MSR cashback is disabled by configuration, detection
            // stops here with an Undefined card type and no prompt.
            if (!Config.ProcessorConfig.IsCashbackEnabledOnMsr && cashbackRequested)
            {
                cardData.PromptForCashback = false;
                cardData.DetectedCardType = CardType.Undefined;
                return;
            }

            DeviceFramework.TransConfig.PreferredCardType preferredType = Config.TransConfig.MsrPreferredCardType;           // 10944.
            CardType cardType;

            // The checks run in order and the first match wins. Requested cashback, or no credit,
            // gift or loyalty, forces Debit. No debit, gift or loyalty gives Credit. Gift-only or
            // loyalty-only pick those types. Example: credit and debit enabled, no gift, loyalty
            // or cashback matches none of these, so the rules after them decide.
            if (cashbackRequested || (!txnData.IsCreditEnabled && !txnData.IsGiftCardEnabled && !txnData.IsLoyaltyCardEnabled))
            {
                cardType = CardType.Debit;
            }
            else if (!txnData.IsDebitEnabled && !txnData.IsGiftCardEnabled && !txnData.IsLoyaltyCardEnabled)
            {
                cardType = CardType.Credit;
            }
            else if (!txnData.IsCreditEnabled && !txnData.IsDebitEnabled && txnData.IsGiftCardEnabled && !txnData.IsLoyaltyCardEnabled)
            {
                cardType = CardType.Gift;
            }
            else if (!txnData.IsCreditEnabled && !txnData.IsDebitEnabled && !txnData.IsGiftCardEnabled && txnData.IsLoyaltyCardEnabled)
            {
                cardType = CardType.Loyalty;
            }
            else if
                (txnData.TransactionType != "sale" && txnData.TransactionType != "auth" && txnData.TransactionType != "credit" &&
                 txnData.TransactionType != "offline" && txnData.TransactionType != "offlineauth")
                cardType = CardType.Undefined;
            else if (preferredType == DeviceFramework.TransConfig.PreferredCardType.Credit)
            {
                // Reached only for the sale, auth, credit, offline and offlineauth transaction
                // types; any other type has already produced Undefined without a prompt. The
                // configured preference then decides, and the customer is asked only when the
                // preference is neither Credit nor Debit.
                cardType = CardType.Credit;
            }
            else if (preferredType == DeviceFramework.TransConfig.PreferredCardType.Debit)
            {
                cardType = CardType.Debit;
            }
            else
            {
                // The status text goes both to this object's status listeners and to the
                // transaction's own callback before the device prompt starts.
                await OnStatusUpdateAsync(locale.PosCardTypeEntry).ConfigureAwait(false);
                await txnData.StatusUpdate(locale.PosCardTypeEntry).ConfigureAwait(false);

                CardTypeResponse cardTypeResponse = await DeviceApi.GetCardTypeAsync(txnData, cardData).ConfigureAwait(false);

                ResultType retResult = cardTypeResponse.Result;
                if (retResult.IsNotCompleted)
                {
                    // Customer cancellation, attendant cancellation, lost connection and no
                    // response all show the cancelled text on the device and keep the device's
                    // message. Any other failure shows the generic error with a fixed message.
                    switch (retResult.Code)
                    {
                        case CommandStatusType.Cancelled:
                        case CommandStatusType.CancelledByAttendant:
                        case CommandStatusType.ConnectionLost:
                        case CommandStatusType.NoResponse:
                            throw new ErrorException("2", "Error", retResult.Message,
                                                retResult.Code, locale.TransactionCancelled, "E");
                        default:
                            throw new ErrorException("2", "Error", "Failed to obtain the card type.",
                                                     retResult.Code, locale.TransactionError, "E");
                    }
                }
                else
                {
                    cardType = cardTypeResponse.CardType;
                }
            }

            Log.Write($"ProcessMsrCardData: Detected card type: {cardType}", LogLevel.Information);
            cardData.DetectedCardType = cardType;

            // Only Debit and EbtCash qualify for cashback here. EbtCash can come only from the
            // customer's answer, because the rules above never assign it.
            bool isCashbackRefund = cardType == CardType.Debit || cardType == CardType.EbtCash;
            // Country code and AUC are passed as null because a stripe card carries neither.
            bool isCashbackAwailableOnCard = Emv.IsCardAllowCashback(cardData.ServiceCode, null, null, true);

            // The MSR cashback setting is consulted only for swiped and contactless-MSD entry
            // modes. Example: Debit, cashback enabled, service code allowing it, entry mode Msr
            // and IsCashbackEnabledOnMsr false gives no prompt.
            bool isMsrCardEntryMode = cardEntryData.PosEntryMode == CardEntryMode.Msr || cardEntryData.PosEntryMode == CardEntryMode.ContactlessMsd;
            cardData.PromptForCashback = isCashbackRefund && txnData.IsCashbackEnabled && isCashbackAwailableOnCard && (!isMsrCardEntryMode || Config.ProcessorConfig.IsCashbackEnabledOnMsr);

            Log.Write($"ProcessEmvCardData: Cashback: Enabled: {txnData.IsCashbackEnabled}, Allowed by the Card Type: {isCashbackRefund}, Allowed by Service Code: {isCashbackAwailableOnCard}, POS Entry Mode is not MSR: {!isMsrCardEntryMode} OR Enabled on MSR: {Config.ProcessorConfig.IsCashbackEnabledOnMsr}.", LogLevel.Information);
        }

        /// <summary>
        /// Handles a contactless MSD read using only the tags the read returned, with nothing
        /// fetched from the device. A missing, wrong-length or unparsable AUC or country code
        /// becomes null instead of failing. The method then decides cashback prompting and card
        /// type.
        /// </summary>
        private async Task ProcessCtlsMsdCardDataAsync(TransactionData txnData, CardData cardData)
        {
            IReadOnlyCollection<Parameter> cardDataList = cardData.CardEntryData.ResponseList;

            // Note. 5F2D - This field uses the ISO 639-1 two letter codes which represents the Language Code in this tag.
            byte[] cardPrefLangBytes = cardDataList.GetParameterValue<byte[]>("5F2D");
            // Without the language tag the locale falls back to the default, not the transaction's
            // locale. The same locale is used for the prompts and errors below.
            Locale locale = cardData.SelectedLocale = cardPrefLangBytes != null ?
                                                        Locale.Get(Encoding.ASCII.GetString(cardPrefLangBytes)) :
                                                        Locale.Default();

            cardData.CardBrand = Config.TransConfig.GetBrandByRid(cardData.CardEntryData.SelectedAid);

            byte[] aucBytes = cardDataList.GetParameterValue<byte[]>("9F07");

            // Only a two-byte value is parsed. Any other length, like a missing tag, leaves Auc
            // null, and a parse failure is logged but does not stop the transaction.
            if (aucBytes != null && aucBytes.Length == 2)
            {
                try
                {
                    cardData.Auc = new AucData(aucBytes);
                }
                catch (System.Exception e)
                {
                    Log.Write("HalInterface.DeviceProcessTransaction: Error. AUC parsing failed. " + e.Message, LogLevel.Error);
                    cardData.Auc = null;
                }
            }
            else
            {
                cardData.Auc = null;
            }

            byte[] cardCountryCodeBytes = cardDataList.GetParameterValue<byte[]>("5F28");

            // Same rule as the AUC: only a two-byte value is parsed, and a failure is logged and
            // gives null.
            if (cardCountryCodeBytes != null && cardCountryCodeBytes.Length == 2)
            {
                try
                {
                    cardData.CountryCode = Emv.ParseCountryCode(cardCountryCodeBytes);
                }
                catch (System.Exception e)
                {
                    Log.Write("HalInterface.DeviceProcessTransaction: Error. Country Code parsing failed. " + e.Message, LogLevel.Error);
                    cardData.CountryCode = null;
                }
            }
            else
            {
                cardData.CountryCode = null;
            }

            // ServiceCode is wrapped in every case, even when the entry result's service code is
            // null.
            cardData.ServiceCode = new ServiceCodeData(cardData.CardEntryData.ServiceCode);

            bool cashbackRequested = txnData.CashbackAmount != null && txnData.CashbackAmount != 0;

            ProcessorConfig procConfig = Config.ProcessorConfig;

            //10311. Prompt for cashback on CTLS MSD:
            if (procConfig.CashbackBeforeCardEntry)
            {
                // Cashback is evaluated only when configuration places it before card entry;
                // otherwise the flag is cleared below. Requested cashback with MSR cashback
                // disabled returns early with an Undefined type and skips card-type detection.
                if (!procConfig.IsCashbackEnabledOnMsr && cashbackRequested)
                {
                    cardData.PromptForCashback = false;
                    cardData.DetectedCardType = CardType.Undefined;
                    return;
                }
                // A missing, non-five-byte or unparsable capabilities value defaults to allowing
                // cashback. Only a parsed value with the cashback flag clear blocks it.
                bool addTermCaps;
                byte[] addTermCapsBytes = cardDataList.GetParameterValue<byte[]>("9F40");
                if (addTermCapsBytes != null && addTermCapsBytes.Length == 5)
                {
                    try
                    {
                        addTermCaps = AdditionalTerminalCapabilities.Parse(addTermCapsBytes).Cashback;
                    }
                    catch (System.Exception e)
                    {
                        Log.Write("HalInterface.DeviceProcessTransaction: Error. Country Code parsing failed. " + e.Message, LogLevel.Error);
                        addTermCaps = true;
                    }
                }
                else
                {
                    addTermCaps = true;
                }

                bool isCashbackAllowedForAid = procConfig.IsCashbackAllowedForAID(cardData.SelectedAid);
                bool isCashbackAwailableForCard = Emv.IsCardAllowCashback(cardData.ServiceCode, cardData.CountryCode, cardData.Auc, true);
                // Besides the AID, card and capabilities checks, MSR cashback must also be enabled
                // in configuration.
                cardData.PromptForCashback = txnData.IsCashbackEnabled && isCashbackAwailableForCard && isCashbackAllowedForAid && addTermCaps && procConfig.IsCashbackEnabledOnMsr;
            }
            else
            {
                cardData.PromptForCashback = false;
            }

            CardType cardType;
            // With AID-based detection on, a Dual result is replaced by the configured type for
            // dual AIDs, which may itself be Dual. With it off, the type starts as Dual.
            if (procConfig.IsCtlsMsdDetectCardTypeByAid)
            {
                cardType = procConfig.GetCardTypeByAID(cardData.SelectedAid);
                if (cardType == CardType.Dual)
                    cardType = procConfig.CtlsMsdDualAidCardType;
            }
            else
            {
                cardType = CardType.Dual;
            }

            // Dual is resolved from the transaction: no credit or requested cashback gives Debit,
            // no debit gives Credit, and only with both enabled is the customer asked. Example:
            // credit and debit enabled with no cashback leads to the device prompt.
            if (cardType == CardType.Dual)
            {
                if (!txnData.IsCreditEnabled || cashbackRequested)
                {
                    cardType = CardType.Debit;
                }
                else if (!txnData.IsDebitEnabled)
                {
                    cardType = CardType.Credit;
                }
                else
                {
                    await OnStatusUpdateAsync(locale.PosCardTypeEntry).ConfigureAwait(false);
                    await txnData.StatusUpdate(locale.PosCardTypeEntry).ConfigureAwait(false);

                    CardTypeResponse cardTypeResponse = await DeviceApi.GetCardTypeAsync(txnData, cardData).ConfigureAwait(false);

                    if (cardTypeResponse.Result.IsNotCompleted)
                    {
                        // Only a plain Cancelled status gets the customer-cancelled text. Every
                        // other failure, attendant cancellation and lost connection included,
                        // shows the generic error.
                        if (cardTypeResponse.Result.Code == CommandStatusType.Cancelled)
                        {
                            throw new ErrorException("2", "Error", locale.PosTransactionCancelledByCustomer,
                                                     CommandStatusType.Cancelled, locale.TransactionCancelled, "E");

                        }
                        throw new ErrorException("2", "Error", "Failed to obtain the card type.",
                                                 cardTypeResponse.Result.Code, locale.TransactionError, "E");
                    }
                    else
                    {
                        cardType = cardTypeResponse.CardType;
                    }

                }
            }

            Log.Write($"ProcessCtlsMsdCardData: Detected card type: {cardType}", LogLevel.Information);
            cardData.DetectedCardType = cardType;
        }

        /// <summary>
        /// Handles a contactless EMV read synchronously, using only the returned tags, with no
        /// device queries and no card-type prompt; card type comes from the AID alone. AUC and
        /// country code are parsed outside any try block, so a malformed value throws out of this
        /// method as whatever the parser raises.
        /// </summary>
        private void ProcessEmvCtlsCardData(TransactionData txnData, CardData cardData)
        {
            CardEntryResult cardEntryData = cardData.CardEntryData;
            IReadOnlyCollection<Parameter> cardEntryDataList = cardEntryData.ResponseList;

            cardData.CardBrand = Config.TransConfig.GetBrandByRid(cardEntryData.SelectedAid);
            cardData.DetectedCardType = Config.ProcessorConfig.GetCardTypeByAID(cardData.SelectedAid);

            byte[] aucBytes = cardEntryDataList.GetParameterValue<byte[]>("9F07");
            // Any non-null AUC is parsed whatever its length, unlike the two-byte check on the MSD
            // path.
            cardData.Auc = aucBytes != null ? new AucData(aucBytes) : (AucData?)null;

            byte[] cardCountryCodeBytes = cardEntryDataList.GetParameterValue<byte[]>("5F28");
            cardData.CountryCode = cardCountryCodeBytes != null ? Emv.ParseCountryCode(cardCountryCodeBytes) : null;
            // A null service code leaves ServiceCode untouched; an empty one is still wrapped.
            if (cardEntryData.ServiceCode != null)
            {
                cardData.ServiceCode = new ServiceCodeData(cardEntryData.ServiceCode);
            }

            if (Config.ProcessorConfig.CashbackBeforeCardEntry)             //10311. Prompt for cashback on CTLS MSD
            {
                // A missing, wrong-length or unparsable capabilities value defaults to allowing
                // cashback, as on the MSD path.
                byte[] addTermCapsBytes = cardEntryDataList.GetParameterValue<byte[]>("9F40");
                bool addTermCaps;

                if (addTermCapsBytes != null && addTermCapsBytes.Length == 5)
                {
                    try
                    {
                        addTermCaps = AdditionalTerminalCapabilities.Parse(addTermCapsBytes).Cashback;
                    }
                    catch (System.Exception e)
                    {
                        Log.Write("HalInterface.DeviceProcessTransaction: Error. Country Code parsing failed. " + e.Message, LogLevel.Error);
                        addTermCaps = true;
                    }
                }
                else
                {
                    addTermCaps = true;
                }

                bool isCashbackAllowedForAid = Config.ProcessorConfig.IsCashbackAllowedForAID(cardData.SelectedAid);
                bool isCashbackAwailableForCard = Emv.IsCardAllowCashback(cardData.ServiceCode, cardData.CountryCode, cardData.Auc, false);
                // Here, unlike the MSD path, the MSR cashback setting is not part of the decision.
                cardData.PromptForCashback = txnData.IsCashbackEnabled && isCashbackAwailableForCard && isCashbackAllowedForAid && addTermCaps;
            }
            else
            {
                cardData.PromptForCashback = false;
            }

            // The language tag is found by scanning the list directly, and the first match wins.
            // The cast throws if that entry's value is not a byte array.
            byte[] cardPrefLangBytes = cardEntryDataList.Where(param => param.Id == "5F2D").Select(param => (byte[])param.Value).FirstOrDefault();

            cardData.SelectedLocale = cardPrefLangBytes != null ? Locale.Get(Encoding.ASCII.GetString(cardPrefLangBytes)) // Note. 5F2D - This field uses the ISO 639-1 two letter codes which represents the Language Code in this tag.
                                                                : Locale.Default();
        }

        /// <summary>
        /// Handles a keyed card. Nothing beyond the typed data is available, so service code,
        /// country code and AUC are cleared and the default locale is used. The card type is then
        /// decided from enabled tenders, configuration or a customer prompt, and it drives cashback
        /// prompting.
        /// </summary>
        private async Task ProcessKeyedCardDataAsync(TransactionData txnData, CardData cardData)
        {
            Locale locale = cardData.SelectedLocale = Locale.Default();

            cardData.ServiceCode = null;  // Keyed.
            cardData.CountryCode = null;  // Keyed.
            cardData.Auc = null;          // Keyed.

            bool cashbackRequested = txnData.CashbackAmount != null && txnData.CashbackAmount != 0;

            ProcessorConfig procConfig = Config.ProcessorConfig;

            CardType cardType;

            // The order matters: requested cashback forces Debit even when credit is enabled.
            // Example: credit and debit on with a cashback amount of 5 gives Debit without a
            // prompt.
            if (!txnData.IsCreditEnabled || cashbackRequested)
            {
                // if cashback requested cardType detection is not required
                cardType = CardType.Debit;
            }
            else if (!txnData.IsDebitEnabled || !procConfig.IsPromptForKeyedCardType)
            {
                // Credit is chosen when debit is disabled or configuration turns off the keyed
                // card-type prompt.
                cardType = CardType.Credit;
            }
            else
            {
                await OnStatusUpdateAsync(locale.PosCardTypeEntry).ConfigureAwait(false);
                await txnData.StatusUpdate(locale.PosCardTypeEntry).ConfigureAwait(false);

                var cardTypeResponse = await DeviceApi.GetCardTypeAsync(txnData, cardData).ConfigureAwait(false);

                if (cardTypeResponse.Result.IsNotCompleted)
                {
                    // Only a plain Cancelled status gets the customer-cancelled text; any other
                    // failure shows the generic error.
                    if (cardTypeResponse.Result.Code == CommandStatusType.Cancelled)
                    {
                        throw new ErrorException("2", "Error", locale.PosTransactionCancelledByCustomer,
                                                 CommandStatusType.Cancelled, locale.TransactionCancelled, "E");

                    }
                    throw new ErrorException("2", "Error", "Failed to obtain the card type.",
                                             cardTypeResponse.Result.Code, locale.TransactionError, "E");
                }
                else
                {
                    cardType = cardTypeResponse.CardType;
                }
            }

            Log.Write("ProcessKeyedCardData: Detected card type: " + cardType, LogLevel.Information);

            // The prompt depends only on a Debit type and the keyed cashback setting. The
            // transaction's cashback flag appears in the log but not in the decision.
            bool isCashbackRefund = cardType == CardType.Debit;
            cardData.PromptForCashback = isCashbackRefund && procConfig.IsCashbackEnabledOnKeyed;  // Currently only Pin Debit is allowed for Cashback

            Log.Write($"ProcessKeyedCardData: Cashback: Enabled: {txnData.IsCashbackEnabled}, Allowed by the Card Type: {isCashbackRefund}, Enabled on Keyed: {procConfig.IsCashbackEnabledOnKeyed}.", LogLevel.Information);
        }

        /// <summary>
        /// Maps a card-read result to a single POS-side text and never looks at the command status.
        /// It covers results GetCardEntryErrorMessage does not, such as ContactlessError,
        /// PdolRequired, TryAnotherInterface and FallbackNotAllowed. Any unlisted result gets the
        /// generic card-entry error.
        /// </summary>
        private static string GetCardEntryErrorDescription(CardReadResultType cardEntryResult, Locale locale)
        {
            switch (cardEntryResult)
            {
                case CardReadResultType.ApplicationBlocked:
                    return locale.PosApplicationBlocked;

                case CardReadResultType.ChipReaderFailure:
                    return locale.PosReaderError;

                case CardReadResultType.BadCardRead:
                    return locale.PosBadCardRead;

                case CardReadResultType.BadCard:
                    return locale.PosBadCard;

                case CardReadResultType.CardNotSupported:
                    return locale.PosCardNotSupported;

                case CardReadResultType.CandidatesListEmpty:
                    return locale.PosCandidatesListEmpty;

                case CardReadResultType.TooManyBadSwipes:
                    return locale.PosTooManyBadSwipes;

                case CardReadResultType.CardRemoved:
                    return locale.PosCardRemoved;

                case CardReadResultType.ContactlessError:
                    return locale.PosContactlessError;

                case CardReadResultType.CancelledByCustomer:
                    return locale.PosTransactionCancelledByCustomer;

                case CardReadResultType.TimedOut:
                    return locale.PosTimeoutError;

                case CardReadResultType.PdolRequired:
                    return locale.PosPdolRequired;

                case CardReadResultType.CardExpired:
                    return locale.PosCardExpired;

                case CardReadResultType.TryAnotherInterface:
                    return locale.PosTryAnotherInterface;

                case CardReadResultType.DeclinedByTerminal:
                    return locale.PosDeclinedByTerminal;

                case CardReadResultType.FallbackNotAllowed:
                    return locale.PosFallbackNotAllowed;

                default:
                    return locale.PosCardEntryError;
            }
        }

        /// <summary>
        /// Both accessors are private, so only HalBase code can read or change this flag.
        /// </summary>
        private bool Disposed { get; set; }

        private SemaphoreSlim DisposalSync { get; set; }

    }
}
