/*
 * Handles the two EMV authorization messages of a card transaction on one shared State.
 * OnEmvAuthorizationRequest stores the device's request tags and derives the CVM, the pindebit
 * flag and any forced signature from them. OnEmvAuthorizationSvcResult takes the gateway's result
 * and copies its fields into the reply. It then computes the partial approval and cashback, sets
 * the host disposition and result tags through SetDispositionHostAndAddResultTags, and picks a
 * signature status. Finally it either shows a quick-chip message on the device or sends the reply
 * tags back to it. The request handler must run first, because GetSignatureStatus reads the tags
 * and ForceSignature that it stores.
 */
using RaldaRio;
using RaldaRio.Commands;
using NorlaZa;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace TalroRia
{
    public partial class Transaction : IDisposable
    {
        /// <summary>
        /// Runs when the gateway result command arrives. A service exception ends the transaction
        /// through SendDeclineOrCancelToDevice. Otherwise it fills state.Reply and
        /// state.EMVReplyTags, decides the next state-machine step and marks the transaction as
        /// posted. The steps are order-dependent: the partial approval is needed before the
        /// disposition is set, and the disposition is needed before the 8A and 1011 defaults and
        /// the signature status.
        /// </summary>
        private void OnEmvAuthorizationSvcResult(CommandManager commandManager, State state, Command command)
        {
            if (commandManager == null)
                throw new ArgumentException("The argument commandManager is null", nameof(commandManager));

            if (state == null)
                throw new ArgumentException("The argument state is null", nameof(state));

            if (!(command is EMVAuthorizationSvcResult result))
                throw new ArgumentException("EMVAuthorizationSvcResult command is not of the type EMVAuthorizationSvcResult", nameof(command));

            // Creates the reply lazily and stores it back on state, so the later assignments and
            // SendDeclineOrCancelToDevice all work on the same object.
            var reply = state.Reply ?? (state.Reply = new DeviceTransactionReply());

            #region Error Handling

            // An exception from the service takes priority over every response parameter. The
            // early return skips the parsing, and HasPosted is not set on this path.
            if (result.Ex != null)
            {
                SendDeclineOrCancelToDevice(commandManager, state, result);
                return;
            }

            #endregion

            var responseParms = command.ResponseParameterList;

            if (responseParms == null)
                throw new ApplicationException("Command.ResponseParameterList is null");

            #region Deal with EMVReplyTags being null

            List<EMVTag> replyEmvTags;

            try
            {
                // A missing "emvreplytags|" parameter falls back to an empty string before
                // parsing. The parsed list goes both into state and into the local list, so tags
                // added below are visible through state.EMVReplyTags as well.
                state.EMVReplyTags = replyEmvTags = EMVTag.Parse(responseParms.GetValue("emvreplytags|", ""));
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Parsing of the reply tags has failed with an exception", ex);
            }

            #endregion

            #region Response

            // Each field is read with its current reply value as the fallback, so an earlier value
            // survives when the server omits that parameter.
            reply.response = responseParms.GetValue("response|", reply.response);
            reply.responsecode = responseParms.GetValue("responsecode|", reply.responsecode);
            reply.description = responseParms.GetValue("description|", reply.description);

            try
            {
                // "Success" in any letter case counts as Approved here. The finer disposition is
                // only decided later, in SetDispositionHostAndAddResultTags.
                SendStatus(reply.response.IsEqual("Success", StringComparison.OrdinalIgnoreCase) ? "Approved" : "Declined");
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Call to SendStatus resulted in an exception " + ex.GetType(), ex);
            }

            #endregion

            if (replyEmvTags == null)
                throw new ApplicationException("The property state.EMVReplyTags is null");

            #region Amex First6

            // The brand is looked up from the command's tags only when none is set yet.
            // GetBrandFromEmvTags answers with an empty string, not null, when it finds no match.
            if (state.Brand == null)
            {
                if ((state.Brand = GetBrandFromEmvTags(_ridBrand, command)) == null)
                    throw new ApplicationException("The property state.Brand is null");
            }

            if (state.Brand.IsEqual("AMEX", StringComparison.OrdinalIgnoreCase))
            {
                // Add special tag required by backend gateway for AMEX.
                if (replyEmvTags.All(tag => tag?.TagId.IsEqual("8A", StringComparison.OrdinalIgnoreCase) != true))
                {
                    // For AMEX with no 8A tag in the reply, the last two bytes of tag 91 become an
                    // 8A tag. For example, a 10-byte tag 91 value gives indx 8, so bytes 8 and 9
                    // are copied. A tag 91 shorter than two bytes adds nothing.
                    var tag91 = replyEmvTags.FirstOrDefault(tag => tag.TagId.Equals("91"));

                    if (tag91 != null && tag91.ValueAsByteArray != null && tag91.ValueAsByteArray.Length >= 2)
                    {
                        var indx = tag91.ValueAsByteArray.Length - 2;

                        replyEmvTags.Add(
                            new EMVTag(0x8A, new[]{
                                tag91.ValueAsByteArray[indx],
                                tag91.ValueAsByteArray[++indx]}));
                    }
                }
            }

            #endregion

            #region Extra response property assignments

            reply.responseurl = responseParms.GetValue("responseurl|", reply.responseurl);
            reply.authcode = responseParms.GetValue("authcode|", reply.authcode);
            reply.approved = responseParms.GetValue("approved|", reply.approved);
            reply.cvv2reply = responseParms.GetValue("cvv2reply|", reply.cvv2reply);
            reply.avsreply = responseParms.GetValue("avsreply|", reply.avsreply);
            reply.gateid = responseParms.GetValue("gateid|", reply.gateid);

            try
            {
                // A blank gateid gives GatewayID 0. Text that is not an integer is rethrown as an
                // ApplicationException that keeps the parse error as its inner exception.
                state.GatewayID = string.IsNullOrWhiteSpace(reply.gateid) ? 0 : int.Parse(reply.gateid);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("The gateid parameter returned from the server is invalid", ex);
            }

            reply.bankid = responseParms.GetValue("bankid|", reply.bankid);
            reply.corporatecardindicator = responseParms.GetValue("corporatecardindicator|", reply.corporatecardindicator);
            reply.invoiceno = responseParms.GetValue("invoiceno|", reply.invoiceno);
            reply.firstname = responseParms.GetValue("firstname|", reply.firstname);
            reply.lastname = responseParms.GetValue("lastname|", reply.lastname);
            reply.cardtype = responseParms.GetValue("cardtype|", reply.cardtype);
            reply.first6 = responseParms.GetValue("first6|", reply.first6);
            reply.last4 = responseParms.GetValue("last4|", reply.last4);
            reply.expmonth = responseParms.GetValue("expmonth|", reply.expmonth);
            reply.expyear = responseParms.GetValue("expyear|", reply.expyear);
            reply.processor_token = responseParms.GetValue("processor_token|", reply.processor_token);
            reply.approvedhsaamt = responseParms.GetValue("approvedhsaamt|", reply.approvedhsaamt);
            reply.approvedamt = responseParms.GetValue("approvedamt|", reply.approvedamt);

            #region Deal with partial/error approvedamt

            // A blank approved amount is treated as "0" so it still parses. It then falls into the
            // non-partial branch below.
            if (string.IsNullOrWhiteSpace(reply.approvedamt))
            {
                reply.approvedamt = "0";
            }

            decimal cashbackAmt = 0.00M;

            decimal parsedAmt;

            try
            {
                parsedAmt = decimal.Parse(reply.approvedamt, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Unable to parse approvedamt received from the server", ex);
            }

            // With TotalAmount 50 and Cashback 10: approved 45 is partial, and since 45 > 40 the
            // cashback becomes 5. Approved 30 is partial with cashback 0. Approved 50 or 0 takes
            // the else branch, and the full 10 cashback is kept.
            if (parsedAmt > 0.00M && parsedAmt < state.TotalAmount)
            {
                // Is a partial approval.
                state.IsPartialApproval = true;

                if (parsedAmt > state.TotalAmount - state.Cashback)
                {
                    cashbackAmt = parsedAmt - (state.TotalAmount - state.Cashback);
                }
            }
            else
            {
                cashbackAmt = state.Cashback;
            }

            // Amounts are written with two decimals and the invariant culture, so 5 becomes
            // "5.00". The tip is the sum of Tip and AdditionalTip.
            reply.cashback = cashbackAmt.ToString("F2", CultureInfo.InvariantCulture);
            reply.tip = (state.Tip + state.AdditionalTip).ToString("F2", CultureInfo.InvariantCulture);

            #endregion

            // The surcharge field joins the formatted surcharge amount and the surcharge message
            // with three spaces.
            reply.surcharge = state.Surcharge.ToString("F2", CultureInfo.InvariantCulture) + "   " + state.SurchargeMessage;
            reply.bal = reply.bal = responseParms.GetValue("bal|", reply.bal);

            #endregion

            // This must run before the 8A and 1011 defaults below, because they depend on
            // DispositionHost, and after the partial approval is known above. It may already add a
            // 1011 tag, which stops the EMV default from adding a second one.
            SetDispositionHostAndAddResultTags(state, replyEmvTags, reply);

            // Add special tag required by BEG for EMV transactions where
            // the special tag was not included in the EMV reply tags.
            if (replyEmvTags.FirstOrDefault(tag => tag != null && tag.TagId.Equals("8A")) == null)
            {
                // The default 8A is added only when neither the gateway nor the AMEX step above
                // supplied one. Approved gives bytes '0','0', UnableToConnect gives 'Z','3', and
                // every other disposition gives '0','5'.
                switch (state.DispositionHost)
                {
                    case Disposition.Approved:

                        replyEmvTags.Add(new EMVTag(0x8A, new[] { (byte)'0', (byte)'0' }));
                        break;

                    case Disposition.UnableToConnect:

                        replyEmvTags.Add(new EMVTag(0x8A, new[] { (byte)'Z', (byte)'3' }));
                        break;

                    default:

                        replyEmvTags.Add(new EMVTag(0x8A, new[] { (byte)'0', (byte)'5' }));
                        break;
                }
            }

            // Add special tag required by BEG for EMV transactions where
            // the special tag was not included in the EMV reply tags.
            if (state.CardSource == CardSource.EMV)
            {
                // The 1011 default applies only to EMV card reads and only to Approved or
                // Declined. The other dispositions either got their 1011 tag in
                // SetDispositionHostAndAddResultTags or, for UnableToConnect, a 1004 tag instead.
                if (replyEmvTags.FirstOrDefault(tag => tag != null && tag.TagId.Equals("1011")) == null)
                {
                    switch (state.DispositionHost)
                    {
                        case Disposition.Approved:

                            replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'0', (byte)'0' }));
                            break;

                        case Disposition.Declined:

                            replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'0', (byte)'5' }));
                            break;
                    }
                }
            }

            #region entrymode/quickchip

            // Only EMV and manual entry set entrymode and keyed. Any other card source leaves both
            // fields as they were.
            switch (state.CardSource)
            {
                case CardSource.EMV:
                    reply.entrymode = Converters.FromEnumToString(EntryMode.ChipRead);
                    reply.keyed = "no";
                    break;

                case CardSource.MANUAL_ENTRY:
                    reply.entrymode = Converters.FromEnumToString(EntryMode.Keyed);
                    reply.keyed = "no";
                    break;
            }

            // For a return whose card disposition is IgnoredByPolicy, the signature status is not
            // recomputed, so its earlier value is what gets reported.
            if (!(state.TransactionType == TransactionType.Return && state.DispositionCard == Disposition.IgnoredByPolicy))  // State after read card is policy ingore for paypal void.
            {
                state.SignatureStatus = GetSignatureStatus(commandManager, state);
            }

            try
            {
                reply.signaturestatus = Converters.FromEnumToString(state.SignatureStatus);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("The method Converters.FromEnumToString has failed to convert SignatureStatus", ex);
            }

            reply.receiptstatus = Converters.FromEnumToString(ReceiptStatus.Needed);

            // This case ends the flow early. No quick-chip message and no EMVAuthorizationResponse
            // are sent, but the transaction is still marked as posted.
            if (state.TransactionType == TransactionType.Return && state.DispositionCard == Disposition.IgnoredByPolicy) // Void into PayPal: User Interrupt was thrown After removing Card
            {
                state.NextStep = new StateMachine.Data { NextStep = "End", NextStepData = null };
                state.HasPosted = true;
                state.IsPosting = false;
                return;
            }

            // Quick-chip EMV shows the result as a message and sets the next step itself, instead
            // of sending the reply tags back to the device.
            if (state.IsEMV && state.DoQuickChip)
            {
                //Send notification to device & wait:
                string message;
                StateMachine.Data transition;

                #region Form text msg and set transition for gateway disposition

                if (state.DispositionHost == Disposition.Approved)
                {
                    // Only Captured leads to SignatureCapture. Needed, which GetSignatureStatus
                    // returns for IPP, ICM and IUP devices, ends the flow just like NotNeeded.
                    transition = state.SignatureStatus != NorlaZa.SignatureStatus.Captured ?
                        new StateMachine.Data { NextStep = "End", NextStepData = null } :
                        new StateMachine.Data { NextStep = "SignatureCapture", NextStepData = null };   // TaldeTo object model for saving signature.

                    try
                    {
                        // approvedamt has already been parsed once above. This second parse
                        // reformats it, so "45" becomes "Approved $45.00".
                        message = "Approved $" + decimal.Parse(reply.approvedamt, CultureInfo.InvariantCulture).ToString("F2", CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Unable to parse approvedamt received from the server", ex);
                    }
                }
                else  // Declined:
                {
                    transition = new StateMachine.Data { NextStep = "End", NextStepData = null };

                    switch (state.DispositionHost)
                    {
                        case Disposition.VoiceReferral:

                            message = "Declined - Voice Referral";
                            break;

                        case Disposition.UnableToConnect:

                            message = "Declined - Host Unavailable";
                            break;

                        default:

                            message = "Declined";
                            break;
                    }
                }

                #endregion

                #region Async of message to RBA

                try
                {
                    SendStatus(message);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Call to SendStatus resulted in an exception " + ex.GetType(), ex);
                }

                // The message is also queued as a device form prompt. The thread then blocks for
                // three seconds before NextStep is assigned.
                commandManager.EnqueueRequest(
                    new FormEntryRequest("MSG.K3Z", "PROMPTLINE1", message, false));

                Thread.Sleep(3000);

                #endregion

                state.NextStep = transition;
            }
            else if (state.CardSource == CardSource.EMV || state.EMVStatus.CurrentStep.Equals("R"))
            {
                state.EMVResponseSent = true;

                // An unreachable host adds a half-second pause before the response with the reply
                // tags is queued.
                if (state.DispositionHost == Disposition.UnableToConnect)
                {
                    Thread.Sleep(500);
                }

                commandManager.EnqueueRequest(new EMVAuthorizationResponse(replyEmvTags));
            }

            // Both the quick-chip path and the tag-response path finish by flagging the
            // authorization as posted and no longer posting.
            state.HasPosted = true;
            state.IsPosting = false;

            #endregion
        }

        /// <summary>
        /// Works out whether a signature is needed. Anything other than an approved host
        /// disposition never needs one. Otherwise each card source reads its own inputs: the EMV
        /// request tag 1002, the CVM for manual entry, or tag 1002 of the confirmation response for
        /// every other source.
        /// </summary>
        private static SignatureStatus GetSignatureStatus(CommandManager commandManager, State state)
        {
            if (state.DispositionHost != Disposition.Approved)
                return SignatureStatus.NotNeeded;

            SignatureStatus status = SignatureStatus.NotNeeded;

            switch (state.CardSource)
            {
                case CardSource.EMV:

                    // For EMV, a missing request list leaves NotNeeded. A request without tag 1002
                    // counts as Captured, and so does ForceSignature or a 1002 value of "1"; any
                    // other value means NotNeeded.
                    if (state.EMVAuthorizationRequest != null)
                    {
                        var tag = state.EMVAuthorizationRequest.FirstOrDefault(t => t != null && t.TagId.IsEqual("1002", StringComparison.Ordinal));

                        status = tag == null ? SignatureStatus.Captured :
                            state.ForceSignature ? SignatureStatus.Captured :
                            tag.Value.IsEqual("1", StringComparison.Ordinal) ? SignatureStatus.Captured :
                                SignatureStatus.NotNeeded;
                    }

                    break;

                case CardSource.MANUAL_ENTRY:

                    // Manual entry reads state.CVM, which OnEmvAuthorizationRequest sets only when
                    // tag 9F34 or 9F6C was present.
                    status = state.ForceSignature ? SignatureStatus.Captured :
                        state.CVM.IsSignature ? SignatureStatus.Captured :
                            SignatureStatus.NotNeeded;

                    break;

                default:

                    // This branch uses the confirmation response and does not consult
                    // ForceSignature, unlike the EMV branch.
                    if (state.EMVAuthorizationConfirmationResponse != null)
                    {
                        var tag = state.EMVAuthorizationConfirmationResponse.FirstOrDefault(t => t != null && t.TagId.IsEqual("1002", StringComparison.Ordinal));

                        status = tag == null ? SignatureStatus.Captured :
                            tag.Value.IsEqual("1", StringComparison.Ordinal) ? SignatureStatus.Captured :
                                SignatureStatus.NotNeeded;
                    }

                    break;
            }

            // On IPP, ICM and IUP devices a Captured result is reported as Needed, which makes the
            // quick-chip transition end the flow rather than go to SignatureCapture.
            if (status == SignatureStatus.Captured)
            {
                if (commandManager.IsIPP || commandManager.IsICM || commandManager.IsIUP)
                    return SignatureStatus.Needed;
            }

            return status;
        }

        /// <summary>
        /// Sets state.DispositionHost from the reply and may add one result tag, either 1011 or
        /// 1004. The caller's 8A and 1011 defaults then skip any 1011 tag added here. The tags are
        /// added to the same list that is later sent to the device.
        /// </summary>
        private void SetDispositionHostAndAddResultTags(State state, ICollection<EMVTag> replyEmvTags, DeviceTransactionReply stateReply)
        {
            if (stateReply.response.IsEqual("Success", StringComparison.OrdinalIgnoreCase))
            {
                // Approved.
                state.DispositionHost = Disposition.Approved;

                // A partial approval adds 1011 with '1','0'. A full approval after at least one
                // bad PIN adds '0','0'. A plain full approval adds nothing, which leaves it to the
                // caller's default.
                if (state.IsPartialApproval)
                {
                    replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'1', (byte)'0' }));
                }
                else
                {
                    // Default.
                    if (state.BadPINCount > 0)
                        replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'0', (byte)'0' }));

                }
                return;
            }

            // Declined:
            state.DispositionHost = Disposition.Declined;

            // Extra detail i.e. declined reason:
            var description = stateReply.description?.ToUpper(CultureInfo.InvariantCulture) ?? "";

            // The description is upper-cased, so these matches ignore case. The checks run in
            // order and the first match wins: for example, "CALL FAILED - TIMEOUT" becomes
            // UnableToConnect, not VoiceReferral.
            if (description.Contains("TIMEOUT") ||
                description.Contains("TIMEDOUT") ||
                description.Contains("TIMED OUT") ||
                description.Contains("UNABLE TO CONNECT") ||
                description.Contains("COMMUNICATION") ||
                description.Contains("RESOLVED"))
            {
                state.DispositionHost = Disposition.UnableToConnect;
                replyEmvTags.Add(new EMVTag(0x1004, new[] { (byte)'0' }));
                return;
            }

            // "CALL" is tested before "PIN", so a description containing both becomes a voice
            // referral.
            if (description.Contains("CALL"))
            {
                state.DispositionHost = Disposition.VoiceReferral;
                replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'0', (byte)'1' }));
                return;
            }

            // Any description containing "PIN" and "EXCEED" becomes PINTryExceeded at once,
            // without touching BadPINCount.
            if (description.Contains("PIN"))
            {
                if (description.Contains("EXCEED"))
                {
                    state.DispositionHost = Disposition.PINTryExceeded;
                    replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'0', (byte)'5' }));
                    return;
                }

                // A description ending in "PIN 775" sets the count to 3. The increment below then
                // makes it 4, so this case always counts as exceeded.
                if (description.EndsWith("PIN 775"))
                    state.BadPINCount = 3;

                // BadPINCount persists on state across attempts. Starting from 0, the first and
                // second PIN declines give BadPIN with 1011 '5','5', and the third gives
                // PINTryExceeded with '0','5'.
                if (++state.BadPINCount >= 3)
                {
                    state.DispositionHost = Disposition.PINTryExceeded;
                    replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'0', (byte)'5' }));
                    return;
                }

                state.DispositionHost = Disposition.BadPIN;
                // On a bad PIN, the EMV tags of the pending gateway request are cleared.
                if (state.GatewayRequest != null)
                    state.GatewayRequest.emvtags = null;
                replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'5', (byte)'5' }));
                return;
            }

            // A decline whose description names no known reason can still count as a bad PIN when
            // the reply's 8A tag value is "55". It then follows the same counting rule as the PIN
            // branch.
            var tag = replyEmvTags.FirstOrDefault(t => t != null && t.TagId.Equals("8A"));

            if (tag != null && tag.Value.IsEqual("55", StringComparison.Ordinal))
            {
                if (++state.BadPINCount >= 3)
                {
                    state.DispositionHost = Disposition.PINTryExceeded;
                    replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'0', (byte)'5' }));
                    return;
                }

                state.DispositionHost = Disposition.BadPIN;
                if (state.GatewayRequest != null)
                    state.GatewayRequest.emvtags = null;
                replyEmvTags.Add(new EMVTag(0x1011, new[] { (byte)'5', (byte)'5' }));
            }
        }

        /// <summary>
        /// Maps the card's tags to a brand name through ridBrand. Tag 84 is preferred, then 4F,
        /// then 9F06. Every miss, including a null map, a command without tags or an unknown key,
        /// returns an empty string.
        /// </summary>
        private static string GetBrandFromEmvTags(IReadOnlyDictionary<string, string> ridBrand, Command command)
        {
            if (ridBrand == null)
                return "";

            if (!(command is CommandEMV cmdWithTags))
                return "";

            var tags = cmdWithTags.EMVTagList;

            if (tags == null)
                return "";

            var brandTag = tags.FirstOrDefault(tag => tag != null && tag.TagId.IsEqual("84", StringComparison.Ordinal)) ??
                            tags.FirstOrDefault(tag => tag != null && tag.TagId.IsEqual("4F", StringComparison.OrdinalIgnoreCase)) ??
                             tags.FirstOrDefault(tag => tag != null && tag.TagId.IsEqual("9F06", StringComparison.OrdinalIgnoreCase));

            if (brandTag == null)
                return "";

            var value = brandTag.Value;

            if (value == null)
                return "";

            // Only the first 10 characters of the tag value form the lookup key. A 16-character
            // value is cut to its first 10, and a shorter value is used whole.
            var tag = value.Length >= 10 ? value.Substring(0, 10) : value;

            if (!ridBrand.TryGetValue(tag, out var brand))
            {
                return "";
            }

            return brand;
        }

        /// <summary>
        /// Handles a service exception: it marks the host disposition as Error and shows an error
        /// prompt on the device for three seconds. It then fills the reply with response "Error"
        /// and code "2" and sends the state machine to End.
        /// </summary>
        private static void SendDeclineOrCancelToDevice(CommandManager commandManager, State state, EMVAuthorizationSvcResult emvAuthSvcResultCommand)
        {
            var stateReply = state.Reply;

            if (stateReply == null)
                throw new ArgumentException("state.Reply is null");

            var svcEx = emvAuthSvcResultCommand.Ex;

            // Without an exception nothing changes. This means the method only acts when the
            // command carries an error.
            if (svcEx == null)
                return;

            state.DispositionHost = Disposition.Error;

            commandManager.EnqueueRequest(
                new FormEntryRequest("MSG.K3Z", "PROMPTLINE1", "An ERROR occurred while authorizing", false));

            Thread.Sleep(3000);

            stateReply.response = "Error";
            stateReply.responsecode = "2";
            // The description holds the exception's type name and message, separated by a newline.
            stateReply.description = $"{svcEx.GetType().Name}{Environment.NewLine}{svcEx.Message}";
            state.NextStep = new StateMachine.Data { NextStep = "End", NextStepData = null };
        }

        /// <summary>
        /// Stores the device's authorization request tags on state for later use by
        /// GetSignatureStatus. It derives the CVM and the pindebit flag from them, may force a
        /// signature for Visa, and moves EMV or non-quick-chip manual transactions to the
        /// EMVAuthorizationRequest step.
        /// </summary>
        private static void OnEmvAuthorizationRequest(CommandManager commandManager, State state, Command command)
        {
            if (commandManager == null)
                throw new ArgumentNullException(nameof(commandManager), "The commandManager is null");

            if (state == null)
                throw new ArgumentNullException(nameof(state), "The state is null");

            if (command == null)
                throw new ArgumentNullException(nameof(command), "The command is null");

            if (!(command is CommandEMV commandEMV))
                throw new ArgumentException("The command does not implement CommandEMV", nameof(command));

            // The same list object is kept on state, so the tag 95 replacement below also changes
            // what state.EMVAuthorizationRequest holds.
            var emvTagList = state.EMVAuthorizationRequest = commandEMV.EMVTagList;

            if (emvTagList == null)
                throw new ApplicationException("The list Command.EMVTagList is null");

            var isVisa = state.Brand.IsEqual("VISA", StringComparison.OrdinalIgnoreCase);

            if (state.CardSource == CardSource.EMV && isVisa)
            {
                var iOf95Tag = emvTagList.FindIndex(tag => tag != null && tag.TagId.IsEqual("95", StringComparison.OrdinalIgnoreCase));

                if (iOf95Tag != -1)
                {
                    // For Visa EMV cards, an existing tag 95 is replaced in place with five zero
                    // bytes. No tag 95 is added when none exists.
                    emvTagList[iOf95Tag] = new EMVTag(0x95, new byte[5]);
                }
            }

            try
            {
                // This runs after the tag 95 replacement, so the stored string reflects the zeroed
                // value.
                state.AuthorizationRequestNonEMVCompliantTags = EMVTag.NonEMVCompliantTagsAsString(emvTagList);
            }
            catch (Exception ex)
            {
                throw new ApplicationException("EMVTag.NonEMVCompliantTagsAsString thrown an exception " + ex.GetType(), ex);
            }

            if (state.Reply == null)
                throw new ArgumentException("The property state.Reply is null");

            EMVTag tag;

            // Tag 9F34 is preferred for the CVM. When it is missing, tag 9F6C is used with the
            // second constructor argument set to true. With neither tag, state.CVM is left
            // unchanged.
            if ((tag = emvTagList.FirstOrDefault(x => x != null && x.TagId.IsEqual("9F34", StringComparison.OrdinalIgnoreCase))) != null)
            {
                try
                {
                    state.CVM = new CVM(tag.Value, false);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("CVM ctor thrown an exception " + ex.GetType(), ex);
                }

                // pindebit is "yes" only for a debit payment whose CVM reports PIN.
                state.Reply.pindebit = state.PaymentType == PaymentType.Debit && state.CVM.IsPIN ?
                    "yes" : "no";
            }
            else if ((tag = emvTagList.FirstOrDefault(x => x.TagId.IsEqual("9F6C", StringComparison.OrdinalIgnoreCase))) != null)
            {
                try
                {
                    state.CVM = new CVM(tag.Value, true);
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("CVM ctor thrown an exception " + ex.GetType(), ex);
                }

                // With 9F6C, a debit payment whose CVM reports either PIN or CDCVM gives pindebit
                // "yes".
                state.Reply.pindebit = state.PaymentType == PaymentType.Debit && state.CVM.IsPIN ||
                                       state.PaymentType == PaymentType.Debit && state.CVM.IsCDCVM ? "yes" : "no";
            }
            else
            {
                state.Reply.pindebit = "no";
            }

            if (isVisa)
            {
                // Looks for the fixed prefix first in tag 84 and then in tag 4F.
                var rid = emvTagList.FirstOrDefault(x => x != null && x.TagId.IsEqual("84", StringComparison.Ordinal) &&
                        (x.Value != null && x.Value.StartsWith("A0000000980840", StringComparison.OrdinalIgnoreCase)));

                if (rid == null)
                {
                    rid = emvTagList.FirstOrDefault(x => x != null && x.TagId.IsEqual("4F", StringComparison.OrdinalIgnoreCase) &&
                            (x.Value != null && x.Value.StartsWith("A0000000980840", StringComparison.OrdinalIgnoreCase)));
                }



                if (rid != null)
                {
                    // A signature is forced only when all of these hold: a matching tag was found,
                    // the request has no tag 99, and a limit exists under that key that is at or
                    // below state.Amount.
                    if (emvTagList.All(x => x == null || !x.TagId.IsEqual("99", StringComparison.Ordinal)) &&
                        commandManager.ClessCVMRequiredLimit != null &&
                        commandManager.ClessCVMRequiredLimit.ContainsKey("A0000000980840") &&
                        commandManager.ClessCVMRequiredLimit["A0000000980840"] <= state.Amount)
                    {
                        state.ForceSignature = true;
                    }
                }
            }

            // Transactions outside these two cases keep whatever NextStep they already had.
            if ((state.CardSource == CardSource.MANUAL_ENTRY && state.DoQuickChip == false) || state.CardSource == CardSource.EMV)
            {
                //Step change to EMVAuthorizationRequest
                state.NextStep = new StateMachine.Data { NextStep = "EMVAuthorizationRequest", NextStepData = null };
            }
        }
    }
}
