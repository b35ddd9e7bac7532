/*
 * Runs one card-entry session on a payment terminal and turns whatever the device reports into a
 * single CardEntryResult. ReadCardImplAsync loops, prompting for a card. It repeats only after a
 * bad read that still has retries left, or after a chip card was swiped and the customer is asked
 * to insert it. Swiped, keyed and contactless MSD reads are answered from track data. Contact and
 * contactless EMV reads go on to initiate the transaction, wait for events raised elsewhere on
 * TransactionContext, and build the result from the collected EMV tags. TransactionContext is
 * shared state, and every read or write of it here, except the single 9F06 tag assignment, is done
 * under TransactionContextLock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DeviceFramework;
using DeviceFramework.CommonTypes;
using DeviceFramework.Data;
using DeviceFramework.Logging;
using HalInterface;
using NorlaZa;

namespace RalteRen
{
    public partial class RalteRenApi : DeviceBase, IDisposable
    {
        /// <summary>
        /// Every path out of the loop returns a CardEntryResult. The two continue statements, after
        /// a retryable bad read and after a swiped chip card, are the only ways back to the top. A
        /// good EMV read falls through to the EMV section, and every branch there returns.
        /// </summary>
        private async Task<CardEntryResult> ReadCardImplAsync(TransactionData txnData, FallbackType fallback,
            bool isKeyedEntry, string posCardEntryMessage)
        {
            var processingTime = new ExecutionTime();
            var locale = txnData.SelectedLocale;
            var statusUpdate = txnData.StatusUpdate;

            lock (TransactionContextLock)
            {
                TransactionContext.ProcessingMessageOverriden = false;
            }

            try
            {
                lock (TransactionContextLock)
                {
                    // The reset and the new status callback are applied together under the lock,
                    // so other code using TransactionContext never sees a half-reset context left
                    // over from a previous read.
                    TransactionContext.Reset();
                    TransactionContext.OnStatusUpdate = txnData.StatusUpdate;
                }

                bool chipCardSwiped = false;
                // This counts the retries remaining, not the attempts made. With
                // ChipReadAttemptsBeforeFallback = 3 it starts at 2. The first bad read checks 2
                // <= 0 and decrements to 1, the second goes to 0, and the third hits 0 <= 0 and
                // returns FallbackMsr, so three bad reads in the same mode are allowed.
                int readAttempts = Config.TransConfig.ChipReadAttemptsBeforeFallback - 1;
                // The entry modes are computed once and reused on every pass of the loop,
                // including retries.
                var entryModes = GetEntryModes(txnData, fallback, RalteRenConfig.IsCombinedReader, isKeyedEntry);
                // Remembers the mode of the last bad read so that a change of mode between bad
                // reads restarts the retry count.
                CardEntryMode? previousEntryMode = null;
                CardReadResultType cardReadResult = default(CardReadResultType);
                // Once set it never goes back to false, so every pass after the first bad read
                // sends the amount to the device again.
                bool badReadOccurred = false;

                while (true)
                {
                    // Cleared on each pass; only the contactless MSD branch fills it, and it ends
                    // up only in that branch's SelectedAid.
                    string ctlsMsdAid = null;

                    // An empty message skips the POS status update. Any other value is sent again
                    // on every pass, retries included.
                    if (posCardEntryMessage != string.Empty)
                        await statusUpdate(posCardEntryMessage).ConfigureAwait(false);

                    lock (TransactionContextLock)
                    {
                        // Events and status are reset at the start of each pass so the waits later
                        // in this pass cannot be satisfied by signals left from an earlier pass.
                        // ReadCardExitType starts as GoodRead and is read back after the EMV
                        // waits, so it only differs if it is changed during this pass.
                        TransactionContext.CardRemovedEvent.Reset();
                        TransactionContext.AuthRequestOrError.Reset();
                        TransactionContext.AuthRequestOrError.Reset();
                        TransactionContext.State.CardStatus = CardStatusType.NotInserted;
                        TransactionContext.ReadCardExitType = ReadCardExitType.GoodRead;
                        TransactionContext.TotalConfirmStatus = default(ConfirmStatus);
                    }

                    // The amount is sent only after a bad read or for an MSR fallback, and the
                    // base amount excludes cashback. A total of 50 with 10 cashback sends 40 and
                    // 10. With null cashback the full total is sent and cashback stays null.
                    if (badReadOccurred || fallback == FallbackType.FallbackMSR)
                    {
                        var setAmountResult = await SetAmountAsync(
                            txnData.TotalAmount - (txnData.CashbackAmount ?? 0),
                            txnData.CashbackAmount)
                            .ConfigureAwait(false);

                        if (setAmountResult.IsNotCompleted)
                            return GetCardEntryResult(new ReadCardResponse { Result = setAmountResult },
                                default(CardReadResultType), locale, setAmountResult);
                    }

                    // With no fallback the prompt depends on chipCardSwiped, so the pass right
                    // after a swiped chip card can ask for insertion instead. Any fallback always
                    // shows the swipe prompt.
                    var readCardResponse = await ReadCardAsync(
                        fallback == FallbackType.None
                            ? txnData.GetEntryPrompt(chipCardSwiped, locale)
                            : locale.SwipePrompt,
                        locale.FormCardEntry,
                        entryModes)
                        .ConfigureAwait(false);

                    // Cleared right after it has shaped the prompt, so only the pass immediately
                    // after the swipe uses it.
                    chipCardSwiped = false;
                    var cardSource = readCardResponse.CardSource;
                    // The entry mode is derived from the reported card source, stored for the rest
                    // of the transaction, and compared with previousEntryMode to track retries.
                    var entryMode = GetPosEntryModeCode(cardSource);

                    lock (TransactionContextLock)
                    {
                        TransactionContext.CardEntryMode = entryMode;
                    }

                    // The delay runs after every read, before the outcome is checked, including
                    // reads that failed.
                    await DelayAsync(RalteRenConfig.DelayAfterReadingCard,
                        "RalteRenApi.ReadCardImpl: After card reading")
                        .ConfigureAwait(false);

                    // A command-level failure ends the session before the exit type is looked at.
                    if (readCardResponse.Result.IsNotCompleted)
                        return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, readCardResponse.Result);

                    ReadCardExitType exitType;

                    lock (TransactionContextLock)
                    {
                        exitType = readCardResponse.ExitType;
                    }

                    if (exitType == ReadCardExitType.BadRead)
                    {
                        badReadOccurred = true;

                        // A non-null reply from ProcessBadReadAsync ends the session. Null means
                        // the read may be retried under the attempt rules below.
                        var reply = await ProcessBadReadAsync(readCardResponse, locale.BadCardRead,
                            statusUpdate, locale)
                            .ConfigureAwait(false);
                        if (reply != null)
                            return reply;

                        // For example, two bad chip reads followed by a bad swipe restarts the
                        // count for the swipe.
                        if (previousEntryMode.HasValue && entryMode != previousEntryMode.Value)
                            readAttempts = Config.TransConfig.ChipReadAttemptsBeforeFallback - 1;

                        // A bad keyed entry is never retried. Running out of attempts also ends
                        // here, with a Completed result carrying FallbackMsr rather than an error.
                        if (readAttempts <= 0 || entryMode == CardEntryMode.Keyed)
                            return GetCardEntryResult(readCardResponse, CardReadResultType.FallbackMsr, locale,
                                ResultType.Completed);

                        Log.Write("Error. Unable to read the card. Try again.");
                        previousEntryMode = entryMode;
                        readAttempts--;
                        continue;
                    }
                    else if (exitType != ReadCardExitType.GoodRead)
                    {
                        var cardRead = ProcessNotGoodReadAsync(readCardResponse, exitType, statusUpdate, locale)
                            .ConfigureAwait(false);

                        return await cardRead;
                    }
                    else
                    {
                        // A good read restores the full retry budget.
                        readAttempts = Config.TransConfig.ChipReadAttemptsBeforeFallback - 1;
                        bool isOnlyGiftOrLoyaltyEnabled = txnData.IsOnlyGiftOrLoyaltyEnabled;
                        Tuple<string, string, DateTime> cardData = null;
                        string svcCode = null;
                        string pan = null;

                        // When only gift or loyalty is enabled, track parsing is skipped. PAN then
                        // comes out empty, ServiceCode null, and ExpirationDate a default
                        // DateTime.
                        if (!isOnlyGiftOrLoyaltyEnabled)
                        {
                            // Item1 is used as the PAN, Item2 as the service code and Item3 as the
                            // expiry. When no card data can be extracted, both strings become
                            // empty, which the empty service-code check below treats as a bad
                            // card.
                            cardData = GetCardDataFromTrack(readCardResponse.Track1, readCardResponse.Track2);
                            svcCode = (cardData != null ? cardData.Item2 : string.Empty);
                            pan = (cardData != null ? cardData.Item1 : string.Empty);
                        }
                        else
                        {
                            cardReadResult = CardReadResultType.Success;
                        }

                        // Only swiped, contactless MSD and keyed reads are answered inside this
                        // block. Contact and contactless EMV reads skip it and continue to the EMV
                        // section.
                        if (cardSource == CardSource.Msr
                            || cardSource == CardSource.ContactlessMsd
                            || cardSource == CardSource.Keyed)
                        {
                            if (!isOnlyGiftOrLoyaltyEnabled)
                            {
                                // A bad card returns FallbackTech. Its result is Rejected with the
                                // BadCard message when the screen was shown, otherwise the display
                                // command's own failure.
                                if (svcCode == string.Empty)
                                {
                                    var badCardResult = await ShowStatusAndDelayAsync(
                                        locale.FormSeveralLines, locale.BadCard,
                                        locale, -1, null)
                                        .ConfigureAwait(false);

                                    return GetCardEntryResult(readCardResponse, CardReadResultType.FallbackTech,
                                        locale, badCardResult.IsCompleted
                                            ? new ResultType { Code = CommandStatusType.Rejected, Message = locale.BadCard }
                                            : badCardResult);
                                }

                                ServiceCodeData serviceCodeData;

                                // A service code that ServiceCodeData cannot accept is treated
                                // exactly like a missing one.
                                try
                                {
                                    serviceCodeData = new ServiceCodeData(svcCode);
                                }
                                catch
                                {
                                    var badCardResult = await ShowStatusAndDelayAsync(locale.FormSeveralLines, locale.BadCard, locale,
                                        -1, null)
                                        .ConfigureAwait(false);

                                    return GetCardEntryResult(readCardResponse, CardReadResultType.FallbackTech,
                                        locale, badCardResult.IsCompleted
                                            ? new ResultType { Code = CommandStatusType.Rejected, Message = locale.BadCard }
                                            : badCardResult);
                                }

                                switch (cardSource)
                                {
                                    case CardSource.ContactlessMsd:
                                        {
                                            // The AID must come back as non-empty, even-length hex
                                            // text. For example "ABCD" becomes two bytes, while
                                            // "ABC" or a non-hex string is rejected.
                                            var ctlsMsdAidDataResult = await GetVariableAsync("605").ConfigureAwait(false);
                                            if (ctlsMsdAidDataResult.Result.IsNotCompleted)
                                                return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, ctlsMsdAidDataResult.Result);

                                            ctlsMsdAid = ctlsMsdAidDataResult.Value;
                                            if (string.IsNullOrEmpty(ctlsMsdAid) || ctlsMsdAid.Length % 2 != 0
                                                || !ctlsMsdAid.TryParseHex(out var binCtlsMsdAid))
                                            {
                                                return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale,
                                                    new ResultType { Code = CommandStatusType.Rejected, Message = "The terminal returned an invalid application id" });
                                            }

                                            // The parsed AID replaces any earlier EMV tags as the
                                            // only entry, under tag 9F06.
                                            TransactionContext.EmvTags = new[] { new Parameter("9F06", binCtlsMsdAid) };

                                            // A null allow-list permits every AID. Otherwise a
                                            // case-insensitive match is required, and an empty
                                            // list rejects every AID because All over no items is
                                            // true.
                                            var ctlsMsdAllowedForAids = Config.ProcessorConfig.CtlsMsdAllowedForAid;

                                            if (ctlsMsdAllowedForAids != null
                                                && ctlsMsdAllowedForAids.All(it => !ctlsMsdAid.Equals(it, StringComparison.OrdinalIgnoreCase)))
                                            {
                                                Log.Write("RalteRenApi.ReadCardImpl: Contactless MSD is not supported for the card AID.");

                                                // A disallowed AID is reported to the caller as an
                                                // empty candidate list.
                                                var msdNotAllowed = ProcessNotGoodReadAsync(readCardResponse,
                                                    ReadCardExitType.CandidatesListEmpty, statusUpdate, locale)
                                                    .ConfigureAwait(false);

                                                return await msdNotAllowed;
                                            }

                                            break;
                                        }

                                    case CardSource.Msr:
                                        // This only applies to a chip card swiped while EMV is
                                        // enabled and no fallback is in force. A combined reader
                                        // returns at once with FallbackMsr, the raw Track2 without
                                        // added sentinels, and the untrimmed PAN. Otherwise the
                                        // customer is asked to insert the card and the loop
                                        // repeats.
                                        if (txnData.IsEmvEnabled && serviceCodeData.Technology == TechnologyType.Chip
                                            && fallback == FallbackType.None)
                                        {
                                            if (RalteRenConfig.IsCombinedReader)
                                            {
                                                return new CardEntryResult
                                                {
                                                    Result = ResultType.Completed,
                                                    PAN = pan,
                                                    ServiceCode = svcCode,
                                                    CardReadTime = readCardResponse.ResponseTime,
                                                    CardReadResult = CardReadResultType.FallbackMsr,
                                                    PosEntryMode = GetPosEntryModeCode(CardSource.Msr),
                                                    Track1 = readCardResponse.Track1,
                                                    Track2 = readCardResponse.Track2,
                                                    Track3 = readCardResponse.Track3
                                                };
                                            }

                                            Log.Write("Chip card swiped. Prompting to insert.");

                                            var chipCardSwipedResult = await ShowStatusAndDelayAsync(
                                                locale.FormSeveralLines, locale.ChipCardSwiped,
                                                locale, Config.TransConfig.DelayAfterChipCardSwiped,
                                                "DelayAfterChipCardSwiped")
                                                .ConfigureAwait(false);

                                            if (chipCardSwipedResult.IsNotCompleted)
                                                return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale,
                                                    chipCardSwipedResult);

                                            // This makes the next pass use the insert-card prompt.
                                            // badReadOccurred and readAttempts are left as they
                                            // are.
                                            chipCardSwiped = true;
                                            continue;
                                        }

                                        break;
                                }

                                // Reached only after the service-code checks and the
                                // source-specific checks above have passed.
                                cardReadResult = CardReadResultType.Success;
                            }

                            // Trailing 'F' padding is trimmed from the PAN, so "1234FF" becomes
                            // "1234". Track2 gets sentinels added, and SelectedAid is non-null
                            // only for contactless MSD.
                            var reply = new CardEntryResult
                            {
                                Result = ResultType.Completed,
                                CardReadTime = readCardResponse.ResponseTime,
                                CardReadResult = cardReadResult,
                                PAN = (cardData != null ? cardData.Item1.TrimEnd(new[] { 'F' }) : string.Empty),
                                ServiceCode = svcCode,
                                PosEntryMode = entryMode,
                                SelectedAid = ctlsMsdAid,
                                Track1 = readCardResponse.Track1,
                                Track2 = AddSentinelsToTrack2(readCardResponse.Track2),
                                Track3 = readCardResponse.Track3,
                                ExpirationDate = cardData != null ? cardData.Item3 : new DateTime(),
                                IsQuickChip = false,
                                ResponseList = null
                            };

                            return reply;
                        }
                    }

                    // Contact EMV initiates the transaction here; contactless EMV skips this call
                    // and goes straight to the waits. The second argument is set only when quick
                    // chip is enabled for a contact read.
                    if (cardSource != CardSource.ContactlessEmv)
                    {
                        var initResult = await InitiateTransactionAsync(
                            "NO",
                            (txnData.IsQuickChipEnabled && cardSource == CardSource.ContactEmv ? "LRU" : ""),
                            null,
                            new string[0])
                            .ConfigureAwait(false);

                        if (initResult.IsNotCompleted)
                        {
                            // Except when the connection was lost or the device gave no response,
                            // the device is reset, card removal is awaited and a status is shown,
                            // and that outcome replaces the initiation error.
                            var anyError = initResult.Code != CommandStatusType.ConnectionLost && initResult.Code != CommandStatusType.NoResponse
                                ? await ResetWaitCardRemovalShowStatusAsync(locale).ConfigureAwait(false)
                                : initResult;

                            return new CardEntryResult
                            {
                                Result = anyError,
                                CardReadTime = readCardResponse.ResponseTime,
                                CardReadResult = default(CardReadResultType),
                                PosEntryMode = GetPosEntryModeCode(cardSource),
                                Track1 = readCardResponse.Track1,
                                Track2 = readCardResponse.Track2,
                                Track3 = readCardResponse.Track3
                            };
                        }
                    }

                    // Both EMV sources wait for initialisation to finish, then re-check the link,
                    // because the device may have dropped during the wait.
                    await WaitForEventAsync(TransactionContext.TxnInitFinished, "TransactionContext.TxnInitFinished")
                        .ConfigureAwait(false);

                    if (!Comm.IsConnected || IsConnectionError)
                    {
                        return new CardEntryResult
                        {
                            Result = new ResultType { Code = CommandStatusType.ConnectionLost, Message = txnData.SelectedLocale.PosDeviceConnectionLost },
                            PosEntryMode = GetPosEntryModeCode(cardSource),
                            CardReadTime = readCardResponse.ResponseTime,
                            Track1 = readCardResponse.Track1,
                            Track2 = readCardResponse.Track2,
                            Track3 = readCardResponse.Track3
                        };
                    }

                    // Cancellation is checked here and again after the contactless authorisation
                    // wait, because it can be requested during either wait.
                    if (TransactionContext.IsCancellationRequested)
                        return GetCardEntryResult(readCardResponse, CardReadResultType.Success, locale,
                            new ResultType { Code = CommandStatusType.Cancelled, Message = locale.PosTransactionCancelledByAttendant });

                    if (cardSource == CardSource.ContactlessEmv)
                    {
                        // Contactless EMV must also wait for an authorisation request or an error.
                        // This event was reset at the start of the pass, so a signal from an
                        // earlier pass cannot release the wait.
                        await WaitForEventAsync(TransactionContext.AuthRequestOrError,
                            "TransactionContext.AuthRequestOrError")
                            .ConfigureAwait(false);

                        if (!Comm.IsConnected || IsConnectionError)
                        {
                            return new CardEntryResult
                            {
                                Result = new ResultType { Code = CommandStatusType.ConnectionLost, Message = txnData.SelectedLocale.PosDeviceConnectionLost },
                                CardReadTime = readCardResponse.ResponseTime
                            };
                        }
                    }

                    if (TransactionContext.IsCancellationRequested)
                        return GetCardEntryResult(readCardResponse, CardReadResultType.Success, locale,
                            new ResultType { Code = CommandStatusType.Cancelled, Message = locale.PosTransactionCancelledByAttendant });

                    lock (TransactionContextLock)
                    {
                        // From here on the exit type comes from TransactionContext, as set during
                        // EMV processing, not from the initial read response.
                        exitType = TransactionContext.ReadCardExitType;
                    }

                    if (exitType != ReadCardExitType.GoodRead)
                    {
                        // Invalid card data or a failed Track2 consistency check gets the bad-card
                        // handling, whose result replaces the mapped one.
                        cardReadResult = GetCardReadResult(exitType);
                        var result = ReadCardExitTypeToResultType(cardReadResult, entryMode, locale);

                        if (exitType == ReadCardExitType.CardDataInvalid ||
                            exitType == ReadCardExitType.Track2ConsistencyFailed)
                        {
                            result = await ProcessBadCardAsync(entryMode, locale.BadCard, statusUpdate, locale)
                                .ConfigureAwait(false);

                            if (result.IsNotCompleted)
                                return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, result);
                        }

                        var result1 = GetCardEntryResult(readCardResponse, cardReadResult, locale, result);

                        // With quick chip on a non-contactless read, the device is resumed on its
                        // built-in screen before the session returns.
                        if (txnData.IsQuickChipEnabled && !entryMode.IsContactless())
                        {
                            var outcome = await SetTagDataAsync(
                                TagDataCommandType.ResumeAndRunBuiltInScreen,
                                null,
                                TagDataFallbackType.None)
                                .ConfigureAwait(false);

                            if (outcome.IsNotCompleted)
                                return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, outcome);
                        }

                        // For a contact chip read that did not already end with the card removed,
                        // the session waits for the card to be removed before returning.
                        if (entryMode == CardEntryMode.ContactEmv && exitType != ReadCardExitType.CardRemoved)
                        {
                            var outcome = await WaitForCardRemovalAsync(
                                false,
                                Config.TransConfig.CardRemovalStatusCheckInterval)
                                .ConfigureAwait(false);

                            if (outcome.IsNotCompleted)
                                return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, outcome);
                        }

                        return result1;
                    }

                    List<Parameter> tags;

                    lock (TransactionContextLock)
                    {
                        // The tags are copied under the lock, so the removals and additions below
                        // change only this local list, not the shared context.
                        tags = TransactionContext.EmvTags != null
                            ? TransactionContext.EmvTags.ToList()
                            : new List<Parameter>();
                    }

                    // The AID in tag 84, the PAN and the expiry date are all required. If any is
                    // missing, the result is Rejected with no card read result set.
                    var appIdParam = tags.GetParameter("84");
                    if (appIdParam == null)
                        return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to locate the Selected AID tag 84" });

                    var trackParameters = GetTrackParameters(tags);
                    if (trackParameters.Pan == null)
                        return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to locate the PAN" });
                    if (!trackParameters.ExpiryDate.HasValue)
                        return GetCardEntryResult(readCardResponse, default(CardReadResultType), locale, new ResultType { Code = CommandStatusType.Rejected, Message = "Unable to locale the card expiration date" });

                    if (cardSource == CardSource.ContactlessEmv)
                    {
                        ContactlessOutcome o;
                        lock (TransactionContextLock)
                        {
                            o = TransactionContext.ContactlessOutcome;
                        }

                        // For contactless, NormalDecline overrides the mapping. Otherwise the
                        // result is mapped from the initial response's exit type, not the context
                        // value checked above.
                        cardReadResult = o == ContactlessOutcome.NormalDecline
                            ? CardReadResultType.DeclinedByTerminal
                            : GetCardReadResult(readCardResponse.ExitType);
                    }
                    else
                    {
                        cardReadResult = GetCardReadResult(readCardResponse.ExitType);
                    }

                    var posEntryModeCode = GetPosEntryModeCode(cardSource);

                    // Removal comes before the adds so each rewritten tag appears once. The added
                    // values are the ASCII bytes '0', '0' and '1'.
                    if (IsRemoveCvmResultOnDiscoverContactless(tags, posEntryModeCode))
                    {
                        tags.RemoveParameter("9F34");
                        tags.RemoveParameter("101D");
                        tags.RemoveParameter("101E");
                        tags.Add(new Parameter("101D", new byte[] { 0x30 }));
                        tags.Add(new Parameter("101E", new byte[] { 0x30 }));
                        tags.Add(new Parameter("101C", new byte[] { 0x31 }));
                    }

                    // SelectedAid is the hex text of tag 84. ResponseList is built from the
                    // possibly rewritten tag list.
                    return new CardEntryResult
                    {
                        Result = ResultType.Completed,
                        CardReadResult = cardReadResult,
                        CardReadTime = readCardResponse.ResponseTime,
                        SelectedCvm = GetSelectedCvm(tags),
                        PAN = trackParameters.Pan,
                        ServiceCode = trackParameters.ServiceCode,
                        PosEntryMode = posEntryModeCode,
                        SelectedAid = ((byte[])appIdParam.Value.Value).ToHex(),
                        Track1 = readCardResponse.Track1,
                        Track2 = readCardResponse.Track2,
                        Track3 = readCardResponse.Track3,
                        ExpirationDate = trackParameters.ExpiryDate.Value,
                        IsQuickChip = txnData.IsQuickChipEnabled,
                        ResponseList = GetPreparedTags(tags)
                    };
                }
            }
            finally { }
        }

        /// <summary>
        /// Returns true only when every check passes, and any missing or wrongly sized tag returns
        /// false. The checks are: a contactless EMV entry, tag 101D beginning with the ASCII byte
        /// '1', an AID with the given hex prefix, tags 9F34, 9B and 9F53 of exactly 3, 2 and 8
        /// bytes, and the bit tests at the end.
        /// </summary>
        private static bool IsRemoveCvmResultOnDiscoverContactless(IReadOnlyCollection<Parameter> tags,
            CardEntryMode posEntryMode)
        {
            if (posEntryMode != CardEntryMode.ContactlessEmv)
                return false;

            // The prefix is compared against the hex text of the AID bytes, ignoring case.
            const string wellKnownAppId = "A000000152";

            var cvmResult = tags.GetParameterValue<byte[]>("101D");
            // The first byte is compared with the character '1', that is 0x31, not with the number
            // 1.
            if (cvmResult == null || cvmResult.Length < 1 || cvmResult[0] != '1')
                return false;

            // Tag 4F is preferred, then 9F06, then 84, so the first one present decides the AID.
            var binAppId = tags.GetParameterValue<byte[]>("4F") ??
                tags.GetParameterValue<byte[]>("9F06") ??
                tags.GetParameterValue<byte[]>("84");

            if (binAppId == null)
                return false;

            var appId = binAppId.ToHex();
            if (appId == null || !appId.StartsWith(wellKnownAppId, StringComparison.OrdinalIgnoreCase))
                return false;

            var terminalCVMCapabilitiesBytes = tags.GetParameterValue<byte[]>("9F34");
            if (terminalCVMCapabilitiesBytes == null || terminalCVMCapabilitiesBytes.Length != 3)
                return false;

            var tvrBytes = tags.GetParameterValue<byte[]>("9B");
            if (tvrBytes == null || tvrBytes.Length != 2)
                return false;

            var cardDataInputCapabilitiesBytes = tags.GetParameterValue<byte[]>("9F53");
            if (cardDataInputCapabilitiesBytes == null || cardDataInputCapabilitiesBytes.Length != 8)
                return false;

            // The first byte of 9B must have bit 0x40 clear, the first byte of 9F34 must equal 1,
            // and the second byte of 9F53 must have its lowest bit set. For example, a 9B first
            // byte of 0x20 passes and 0x60 fails.
            return (tvrBytes[0] & 0x40) == 0
                && terminalCVMCapabilitiesBytes[0] == 1
                && (cardDataInputCapabilitiesBytes[1] & 0x01) != 0;

        }

        /// <summary>
        /// Sends the mapped message to the POS, and shows a separate device message on the
        /// terminal: a cancel shows it without a delay, other exits use the delayed variant. The
        /// returned result is the display failure if showing the message failed. Otherwise it is
        /// the mapped result when the original read completed, or else the read's own failure.
        /// </summary>
        private async Task<CardEntryResult> ProcessNotGoodReadAsync(ReadCardResponse readCardResponse,
            ReadCardExitType exitType,
            Func<string, Task> statusUpdate,
            Locale locale)
        {
            var result = ReadCardExitTypeToResultType(exitType, locale);

            await statusUpdate(result.Message).ConfigureAwait(false);
            string deviceMessage = GetDeviceErrorMessage(exitType, locale);

            var resultType = exitType == ReadCardExitType.Cancelled
                ? await ShowStatusAsync(locale.FormSeveralLines, deviceMessage, locale, false)
                .ConfigureAwait(false)
                : await ShowStatusAndDelayAsync(locale.FormSeveralLines, deviceMessage, locale, -1, null)
                .ConfigureAwait(false);

            return GetCardEntryResult(readCardResponse, GetCardReadResult(exitType), locale,
                !resultType.IsCompleted
                    ? resultType
                    : readCardResponse.Result.IsCompleted ? result : readCardResponse.Result);
        }
    }
}
