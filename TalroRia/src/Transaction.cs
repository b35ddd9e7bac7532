/*
 * Runs one card payment through a device and a payment gateway. A state machine held by State
 * drives the steps, starting at "Start" when Go is called. Each step method here fills a gateway
 * or device request object kept in State, queues it on the CommandManager, and some steps pick
 * what runs next by setting State.NextStep. Threads coordinate through AutoResetEvents: Cancel and
 * SetDeferredAmount, called from outside, release a step blocked in DeferredAmountWait. The
 * offline-decline and reversal steps block for up to 90 seconds on a MultipleEventWait until named
 * results arrive. Dispose releases those events and the State.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using RaldaRio;
using RaldaRio.Commands;
using TalroRia.Posting;

namespace TalroRia
{
    public partial class Transaction: IDisposable
    {
        #region Static Fields

        /// <summary>
        /// Static, so one set of tables is shared by every Transaction in the process; Initialize
        /// replaces the references for all instances at once.
        /// </summary>
        private static List<string> _debitAID;
        private static List<string> _dualAID;
        private static Dictionary<string, string> _ridBrand;

        #endregion

        #region Fields

        /// <summary>
        /// Created fresh by each step that must block for several results, and cleared in that
        /// step's finally block once the wait ends.
        /// </summary>
        private MultipleEventWait _multipleEventWait = null;
        /// <summary>
        /// Exists only when quick chip or deferred amount was enabled when the transaction was
        /// built. It is set by SetDeferredAmount or Cancel to release DeferredAmountWait, which
        /// then disposes it and sets it to null.
        /// </summary>
        private AutoResetEvent _synchDeferredAmount = null;
        /// <summary>
        /// Created only when IIAS is enabled and the context supplies an IIAS BIN lookup callback;
        /// otherwise it stays null.
        /// </summary>
        private AutoResetEvent _synchIIASBINLookup = null;
        /// <summary>
        /// Not created here: Cancel stores the event the caller passes in, and Dispose disposes it.
        /// </summary>
        private AutoResetEvent _synchAttendantCancelled = null;
        private readonly object _synchCallBack = new object();

        private Context _ctx;
        private State _state;
        /// <summary>
        /// Per-transaction state; Dispose sets it to null, so State returns null afterwards.
        /// </summary>
        private CommandManager _cmdMgr;

        #endregion

        #region Properties

        public State State
        {
            get
            {
                return _state;
            }
        }

        public Action<string> WriteLog { get; private set; }

        #endregion

        #region Constructor

        public Transaction(Context ctx, CommandManager cmdMgr)
        {
            // A command manager without a logger gets a do-nothing delegate, so WriteLog can be
            // invoked without a null check.
            WriteLog = cmdMgr.WriteLog ?? new Action<string>(s => { });
            // The callback is registered before State is built, so the command manager already has
            // this transaction as its callback target when the state machine is created.
            cmdMgr.SetCallback(CallBack);

            _ctx = ctx;
            _cmdMgr = cmdMgr;
            _state = new State(this, _ctx, _cmdMgr);

            // The event is only needed when a step may block waiting for an amount from the
            // cashier; in every other case it stays null.
            if (_state.DoQuickChip || _state.DoDeferredAmount)
            {
                _synchDeferredAmount = new AutoResetEvent(false);
            }

            if (_state.DoIIAS)
            {
                if (_ctx.IIASBINLookupCallback != null)
                {
                    _synchIIASBINLookup = new AutoResetEvent(false);
                }
            }
        }

        /// <summary>
        /// Each resource is disposed inside its own try/catch and then set to null, so a failure on
        /// one does not stop the others from being released and a second Dispose call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_synchDeferredAmount != null)
            {
                try { _synchDeferredAmount.Dispose(); }
                catch { }
                _synchDeferredAmount = null;
            }

            if (_synchIIASBINLookup != null)
            {
                try { _synchIIASBINLookup.Dispose(); }
                catch { }

                _synchIIASBINLookup = null;
            }

            if (_synchAttendantCancelled != null)
            {
                try { _synchAttendantCancelled.Dispose(); }
                catch { }
                _synchAttendantCancelled = null;
            }

            if (_state != null)
            {
                try { _state.Dispose(); }
                catch { }
                _state = null;
            }
        }

        /// <summary>
        /// Finds the track data for the health card check and queues it as a gateway request.
        /// Swiped or keyed cards use Track3 if present, then Track2, and otherwise Track1 even when
        /// Track1 is empty. Chip and contactless cards take the first tag found in this order: FF21
        /// from the track-2-equivalent data, then 57, then 56 from the authorization request tags.
        /// </summary>
        private void IsHealthCardRequest()
        {
            string track = null;
            if (_state.CardSource == CardSource.MSR || _state.CardSource == CardSource.MANUAL_ENTRY)
            {
                if (!string.IsNullOrEmpty(_state.Track3))
                {
                    track = _state.Track3;
                }
                else if (!string.IsNullOrEmpty(_state.Track2))
                {
                    track = _state.Track2;
                }
                else
                {
                    track = _state.Track1;
                }
            }
            else //CL or Chip
            {
                var tagTrack = _state.EMVTrack2EquivalentData.FirstOrDefault(x => x.TagId.Equals("FF21")); //CL
                if (tagTrack == null)
                {
                    tagTrack = _state.EMVAuthorizationRequest.FirstOrDefault(x => x.TagId.Equals("57")); //Chip
                    if (tagTrack == null)
                    {
                        tagTrack = _state.EMVAuthorizationRequest.FirstOrDefault(x => x.TagId.Equals("56")); //Chip
                    }
                }

                // This line expects one of the three tags to be present; if none was found,
                // tagTrack is null here.
                track = tagTrack.Value;
            }

            _state.GatewayHealthCardRequest.trackdata = track;

            _cmdMgr.EnqueueRequest(new ServiceRequest(Post.IsHealthCardRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                    _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.GatewayHealthCardRequest));
        }

        /// <summary>
        /// Copies the gateway ID and the captured signature into the upload request, with file type
        /// "2", then queues it. The result arrives through the command manager.
        /// </summary>
        private void SignatureUploadRequest()
        {
            SendStatus("Processing ... Signature Upload Service");

            _state.UploadSignatureRequest.gateid = _state.GatewayID;
            _state.UploadSignatureRequest.filetype = "2";
            _state.UploadSignatureRequest.imagedata = _state.SignatureData.ToString();

            _cmdMgr.EnqueueRequest(new ServiceRequest(Post.SignatureUploadRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                    _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.UploadSignatureRequest));
        }

        private void SignatureCapture()
        {
            // Only the configured value "Yes" (in any letter case) or "1" turns on the signature
            // prompt; any other value skips the prompt.
            if (_ctx.TransactionConfiguration.cfg_signature.Equals("Yes", StringComparison.InvariantCultureIgnoreCase)
                    || _ctx.TransactionConfiguration.cfg_signature.Equals("1"))
            {
                SendStatus("Signature");
                _cmdMgr.EnqueueRequest(new SignatureRequest("165", "sign.K3Z"));
            }
            else
            {
                // When no signature is needed, the status is written to the reply right away and
                // the flow goes straight to "End".
                _state.SignatureStatus = NorlaZa.SignatureStatus.NotNeeded;
                _state.Reply.signaturestatus = NorlaZa.Converters.FromEnumToString(_state.SignatureStatus);

                _state.NextStep = new StateMachine.Data() { NextStep = "End" };
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the debit AID list, dual AID list and RID-to-brand map in static fields shared by
        /// all instances. The references are stored, so later changes to these collections are seen
        /// by every transaction.
        /// </summary>
        public static void Initialize(List<string> debitAID, List<string> dualAID, Dictionary<string, string> ridBrand)
        {
            _debitAID = debitAID;
            _dualAID = dualAID;
            _ridBrand = ridBrand;
        }

        public void Go()
        {
            _state._stateMachine.Go("Start");
        }

        /// <summary>
        /// Marks the transaction failed with response code "1", then stops the device in a way that
        /// fits the current card path. For EMV, PreserveReply is set so the cancel reply is kept.
        /// Quick chip either releases a blocked DeferredAmountWait or, if that wait has already
        /// ended, goes to "End". A transaction at EMV step "H" returns the device to idle and sends
        /// a "C" tag command. Any other EMV step gets a stop-action soft reset. Every path except
        /// contactless EMV also releases the wait and jumps to "End".
        /// </summary>
        public void Cancel(AutoResetEvent synchAttendantCancelled, string description)
        {
            _synchAttendantCancelled = synchAttendantCancelled;
            _state.Reply.response = "Fail";
            _state.Reply.responsecode = "1";
            _state.Reply.description = "Cancelled by attendant";
            _state.AttendantCancelled = true;

            if (_state.IsEMV)
            {
                _state.PreserveReply = true;
                if (_state.DoQuickChip)
                {
                    // The field is read once into a local because DeferredAmountWait may null or
                    // dispose it on another thread. The local keeps the null check and the Set on
                    // the same object, and ObjectDisposedException covers the case where it was
                    // disposed in between.
                    var synchDeferredAmount = _synchDeferredAmount;
                    if (synchDeferredAmount == null)
                    {
                        _state.NextStep = new StateMachine.Data() { NextStep = "End" };
                    }
                    else
                    {
                        try { synchDeferredAmount.Set(); }
                        catch (ObjectDisposedException) { }
                    }
                }
                else if (_state.EMVStatus.CurrentStep.Equals("H"))
                {
                    _cmdMgr.EnqueueRequest(new DeviceState(StateManagement.Idle));
                    _cmdMgr.EnqueueRequest(new EMVSetTagData(EMVCommandType.C, null));
                }
                else
                {
                    _cmdMgr.EnqueueRequest(new SoftReset(ResetType.StopAction));
                }
            }

            // Contact EMV quick chip can reach Set twice, once above and once here. An
            // AutoResetEvent stays signalled only once, so the waiting step is released a single
            // time.
            if (!_state.IsEMVCless)
            {
                var synchDeferredAmount = _synchDeferredAmount;
                if (synchDeferredAmount != null)
                {
                    try { synchDeferredAmount.Set(); }
                    catch (ObjectDisposedException) { }
                }

                _state.NextStep = new StateMachine.Data() { NextStep = "End" };
            }
        }

        /// <summary>
        /// The amount is stored before the event is set, so the thread released from
        /// DeferredAmountWait finds it in State. The event must still exist: it is created only for
        /// quick chip or deferred amount, and DeferredAmountWait sets it to null after its wait.
        /// </summary>
        public void SetDeferredAmount(NorlaZa.DeviceDeferredAmountRequest deferredAmountRequest)
        {
            _state.DeferredAmount = deferredAmountRequest;
            _synchDeferredAmount.Set();
        }
        #endregion

        #region EMV Service Call Methods

        /// <summary>
        /// Builds the completion tag string from the confirmation response by joining tags 9F26,
        /// 9F27 and 95, in that order. First throws if any of the three is missing. The string is
        /// queued with the gateway ID as a completion request.
        /// </summary>
        private void EMVCompletionTagsRequest()
        {
            var emvTag = _state.EMVAuthorizationConfirmationResponse.First(x => x.TagId.Equals("9F26"));
            string emvTagValues = emvTag.ToString();

            emvTag = _state.EMVAuthorizationConfirmationResponse.First(x => x.TagId.Equals("9F27"));
            emvTagValues += emvTag.ToString();

            emvTag = _state.EMVAuthorizationConfirmationResponse.First(x => x.TagId.Equals("95"));
            emvTagValues += emvTag.ToString();

            _state.GatewayCompletionRequest.gateid = _state.GatewayID;
            _state.GatewayCompletionRequest.emvtags = emvTagValues;

            _cmdMgr.EnqueueRequest(new ServiceRequest(Post.EMVCompletionTagsRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                    _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.GatewayCompletionRequest));

        }

        /// <summary>
        /// Reports an offline chip decline to the gateway, then blocks. Contact chip waits for both
        /// the service result and "CardStatus"; contactless waits only for the service result. The
        /// wait lasts up to 90 seconds, and the outcome of WaitAll is not checked, so a timeout
        /// also goes on to "End".
        /// </summary>
        private void EMVOfflineChipDeclinedRequest()
        {
            SendStatus("Processing ... Offline Chip Declined Service");

            if (_state.CardSource == CardSource.EMV)
            {
                // The wait object is created before the request is queued, so a result that
                // arrives quickly is not missed.
                _multipleEventWait = new MultipleEventWait(new string[] { "EMVOfflineChipDeclinedSvcResult", "CardStatus" });
            }
            else //CL
            {
                _state.GatewayRequest.contactless = "yes";
                _multipleEventWait = new MultipleEventWait(new string[] { "EMVOfflineChipDeclinedSvcResult" });
            }
            _state.IsPosting = true;
            _state.GatewayRequest.emvmode = "OfflineChip";
            // F2 with the invariant culture always gives two decimals and a dot separator. For
            // example, 12.5 becomes "12.50"; gratuity is Tip plus AdditionalTip.
            _state.GatewayRequest.amount = _state.TotalAmount.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.cashback = _state.Cashback.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.surcharge = _state.Surcharge.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.gratuity = (_state.Tip + _state.AdditionalTip).ToString("F2", CultureInfo.InvariantCulture);

            bool tag5F20Present = false;
            bool tag5F24Present = false;

            // Appends each EMV tag from the confirmation response to whatever emvtags already
            // holds. It notes whether cardholder name (5F20) and expiry (5F24) were among them.
            foreach (EMVTag emvTag in _state.EMVAuthorizationConfirmationResponse)
            {
                if (emvTag.IsEmv)
                {
                    if (emvTag.TagId.Equals("5F20"))
                    {
                        tag5F20Present = true;
                    }
                    else if (emvTag.TagId.Equals("5F24"))
                    {
                        tag5F24Present = true;
                    }
                    _state.GatewayRequest.emvtags += emvTag.ToString();
                }
            }

            // Only tags that are still missing are added from the track-2-equivalent data, so
            // neither 5F20 nor 5F24 is sent twice.
            if (_state.EMVTrack2EquivalentData != null)
            {
                EMVTag emvTag = null;
                if (!tag5F20Present)
                {
                    if ((emvTag = _state.EMVTrack2EquivalentData.FirstOrDefault(x => x.TagId.Equals("5F20"))) != null)
                    {
                        _state.GatewayRequest.emvtags += emvTag.ToString();
                    }
                }
                if (!tag5F24Present)
                {
                    if ((emvTag = _state.EMVTrack2EquivalentData.FirstOrDefault(x => x.TagId.Equals("5F24"))) != null)
                    {
                        _state.GatewayRequest.emvtags += emvTag.ToString();
                    }
                }
            }

            _cmdMgr.EnqueueRequest(new ServiceRequest(Post.EMVOfflineChipDeclinedRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                       _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.GatewayRequest));

            try
            {
                WaitHandle[] events = _multipleEventWait.Events;
                WaitHandle.WaitAll(events, 90 * 1000);
            }
            finally
            {
                _multipleEventWait.Clear();
            }

            _state.NextStep = new StateMachine.Data() { NextStep = "End" };
        }

        /// <summary>
        /// With IsTOR, a timeout-reversal VOID is built by copying contactless, amount and tags
        /// from the original request. It is queued without a command manager, so nothing waits for
        /// its result, and the method returns without changing NextStep. Otherwise it sends
        /// completion tags and a VOID for the approved amount. It then waits up to 90 seconds for
        /// both service results and "CardStatus" before going to "End".
        /// </summary>
        private void EMVReverseAuthorizationRequest(bool IsTOR)
        {
            if (IsTOR)
            {
                _state.GatewayReverseRequest.transtype = "VOID";
                _state.GatewayReverseRequest.emvmode = "TimeoutReversal";
                _state.GatewayReverseRequest.contactless = _state.GatewayRequest.contactless;
                _state.GatewayReverseRequest.amount = _state.GatewayRequest.amount;
                _state.GatewayReverseRequest.emvtags = _state.GatewayRequest.emvtags;

                _cmdMgr.EnqueueRequest(new ServiceRequest(Post.EMVReverseAuthorizationRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                        _ctx.UsePreconfiguredProxy, _ctx.WebProxy, null, _state.GatewayReverseRequest));
                return;
            }
            else
            {
                SendStatus("Processing ... Reverse Authorization Service");

                // The three-event wait is set up before EMVCompletionTagsRequest queues the first
                // request, so neither result can arrive before something is waiting for it.
                _multipleEventWait = new MultipleEventWait(new string[] { "EMVCompletionTagsSvcResult",
                                                                  "EMVReverseAuthorizationSvcResult", "CardStatus" });
                EMVCompletionTagsRequest();

                _state.IsPosting = true;
                _state.GatewayReverseRequest.transtype = "VOID";
                _state.GatewayReverseRequest.emvmode = "OfflineChip";
                // int.Parse throws if the gateway ID in the reply is not a plain integer.
                _state.GatewayReverseRequest.gateid = int.Parse(_state.Reply.gateid);
                _state.GatewayReverseRequest.amount = _state.Reply.approvedamt;

                foreach (EMVTag emvTag in _state.EMVAuthorizationConfirmationResponse)
                {
                    if (emvTag.IsEmv)
                    {
                        _state.GatewayReverseRequest.emvtags += emvTag.ToString();
                    }
                }

                _cmdMgr.EnqueueRequest(new ServiceRequest(Post.EMVReverseAuthorizationRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                                _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.GatewayReverseRequest));

                try
                {
                    WaitHandle[] events = _multipleEventWait.Events;
                    WaitHandle.WaitAll(events, 90 * 1000);
                }
                finally
                {
                    _multipleEventWait.Clear();
                }
            }

            _state.NextStep = new StateMachine.Data() { NextStep = "End" };
        }

        /// <summary>
        /// Fills the authorization request with amounts and EMV tags and queues it; it does not set
        /// NextStep. A return whose card was declined offline is sent as "OfflineChip", with tags
        /// from the track-2-equivalent data and a 9F02 amount tag built here. Other cases take tags
        /// from the authorization request, filling in 5F20 and 5F24 from the track-2-equivalent
        /// data if needed. Contactless then gets the contactless flag; quick chip instead gets the
        /// "QuickChip" mode plus tag 8A, if present.
        /// </summary>
        private void EMVAuthorizationRequest()
        {
            SendStatus("Processing ... Authorization Service");
            _state.IsPosting = true;

            _state.GatewayRequest.amount = _state.TotalAmount.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.cashback = _state.Cashback.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.surcharge = _state.Surcharge.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.gratuity = (_state.Tip + _state.AdditionalTip).ToString("F2", CultureInfo.InvariantCulture);

            if (_state.TransactionType == TransactionType.Return &&
                     _state.DispositionCard == Disposition.OfflineDecline)
            {
                _state.GatewayRequest.emvmode = "OfflineChip";

                foreach (EMVTag emvTag in _state.EMVTrack2EquivalentData)
                {
                    if (emvTag.IsEmv)
                    {
                        // A 9F6E tag is sent only when ThirdPartyDataHasDeviceType accepts it;
                        // otherwise that one tag is skipped.
                        if (emvTag.TagId.Equals("9F6E"))
                        {
                            if (!ThirdPartyDataHasDeviceType(emvTag))
                            {
                                continue;
                            }
                        }
                        _state.GatewayRequest.emvtags += emvTag.ToString();
                    }
                }

                //pad left amount till 12 digit
                var amount = _state.GatewayRequest.amount.Replace(".", "");
                // The amount with its dot removed is padded to 12 digits for the 6-byte 9F02
                // value. For example, "25.00" becomes "2500", is padded with 8 zeros, and the tag
                // becomes "9F0206000000002500". An amount longer than 12 digits gives a negative
                // count, and the string constructor throws.
                var fill = new string('0', 12 - amount.Length);

                /*this passes amount as refund subtype is declined in beginnig*/
                _state.GatewayRequest.emvtags += "9F0206" + fill + amount;

            }
            else
            {
                if (_state.TransactionType == TransactionType.Return && _state.CardSource == CardSource.EMV_CLESS)
                {
                    _state.GatewayRequest.emvmode = "OfflineChip";
                }

                bool tag5F20Present = false;
                bool tag5F24Present = false;

                if (_state.EMVAuthorizationRequest != null)
                {
                    foreach (EMVTag emvTag in _state.EMVAuthorizationRequest)
                    {
                        if (emvTag.IsEmv)
                        {
                            if (emvTag.TagId.Equals("9F6E"))
                            {
                                if (!ThirdPartyDataHasDeviceType(emvTag))
                                {
                                    continue;
                                }
                            }
                            else if (emvTag.TagId.Equals("5F20"))
                            {
                                tag5F20Present = true;
                            }
                            else if (emvTag.TagId.Equals("5F24"))
                            {
                                tag5F24Present = true;
                            }

                            _state.GatewayRequest.emvtags += emvTag.ToString();
                        }
                    }
                }

                EMVTag emvTag2 = null;
                if (!tag5F20Present)
                {
                    if ((emvTag2 = _state.EMVTrack2EquivalentData.FirstOrDefault(x => x.TagId.Equals("5F20"))) != null)
                    {
                        _state.GatewayRequest.emvtags += emvTag2.ToString();
                    }
                }
                if (!tag5F24Present)
                {
                    if ((emvTag2 = _state.EMVTrack2EquivalentData.FirstOrDefault(x => x.TagId.Equals("5F24"))) != null)
                    {
                        _state.GatewayRequest.emvtags += emvTag2.ToString();
                    }
                }
            }

            // Tags that are not EMV compliant are kept as raw text in State and appended after the
            // EMV tags on every path.
            if (!string.IsNullOrWhiteSpace(_state.AuthorizationRequestNonEMVCompliantTags))
            {
                _state.GatewayRequest.emvtags += _state.AuthorizationRequestNonEMVCompliantTags;
            }

            //Override some values for CL/QC if CL/QC
            if (_state.CardSource == CardSource.EMV_CLESS)
            {
                _state.GatewayRequest.contactless = "yes";
            }
            else if (_state.DoQuickChip)
            {
                _state.GatewayRequest.emvmode = "QuickChip";
                EMVTag tagCryptogram = null;
                if ((tagCryptogram = _state.EMVAuthorizationConfirmationResponse.FirstOrDefault(x => x.TagId.Equals("8A"))) != null)
                {
                    _state.GatewayRequest.emvtags += tagCryptogram.ToString();
                }
            }

            _cmdMgr.EnqueueRequest(new ServiceRequest(Post.EMVAuthorizationRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                    _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.GatewayRequest));
        }

        #endregion

        #region MSR Service Call Methods

        /// <summary>
        /// Builds the authorization request for swiped, contactless magstripe or keyed cards and
        /// queues it. The emvmode is chosen first, then payment-type extras, then the card data.
        /// The card data is encrypted Track3 if encryption is on, else the keyed number and expiry
        /// for manual entry, else Track1 and Track2 with their sentinels. The PIN block and KSN are
        /// copied in every case.
        /// </summary>
        private void MSRAuthorizationRequest()
        {
            SendStatus("Processing ... Authorization Service");
            _cmdMgr.EnqueueRequest(new FormEntryRequest("MSG.K3Z", "PROMPTLINE1", "309", false));
            _state.IsPosting = true;

            _state.GatewayRequest.amount = _state.TotalAmount.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.cashback = _state.Cashback.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.surcharge = _state.Surcharge.ToString("F2", CultureInfo.InvariantCulture);
            _state.GatewayRequest.gratuity = (_state.Tip + _state.AdditionalTip).ToString("F2", CultureInfo.InvariantCulture);

            if (_state.CardSource == CardSource.CLESS)
            {
                _state.GatewayRequest.emvmode = "ContactlessMSD";

                if (!string.IsNullOrWhiteSpace(_state.CLESSMagstripeAID))
                {
                    // Each tag is written as tag ID, two hex digits of value length, then the
                    // value. For example, a 7-byte AID gives "9F06" + "07" + its 14 hex digits.
                    EMVTag tag = new EMVTag(0x9F06, EMVTag.HexStringToByteArray(_state.CLESSMagstripeAID));
                    _state.GatewayRequest.emvtags += tag.TagId + tag.ValueLength.ToString("X2", CultureInfo.InvariantCulture) +
                                                                                               tag.Value;

                }
                if (!string.IsNullOrWhiteSpace(_state.CLESSMagstripeDeviceType))
                {
                    EMVTag tag = new EMVTag(0x9F6E, EMVTag.HexStringToByteArray(_state.CLESSMagstripeDeviceType));
                    if (ThirdPartyDataHasDeviceType(tag))
                    {
                        _state.GatewayRequest.emvtags += tag.TagId + tag.ValueLength.ToString("X2", CultureInfo.InvariantCulture) +
                                                                                                   tag.Value;
                    }
                }
            }
            else if (_state.CardSource != CardSource.MANUAL_ENTRY)
            {
                if (_state.ServiceCode != null)
                {
                    // A service code starting with 2 or 6 marks a chip card. After a bad chip
                    // read, such a card is flagged as fallback, and the kind of fallback depends
                    // on the D1010 value and the PAN prefix. Cards with other service codes leave
                    // emvmode unset.
                    if (_state.ServiceCode[0] == '2' || _state.ServiceCode[0] == '6')
                    {
                        if (_state.EMVBadRead)
                        {
                            if (_state.D1010 != null && _state.D1010.Value.Equals("CNSUP"))
                            {
                                _state.GatewayRequest.emvmode = "FallbackMSR";
                                int firstSix = 0;
                                // The PAN must have at least six characters, or Substring throws.
                                // For example, 541234 falls in 510000–559999 and clears emvmode.
                                // For 601100, the first two digits (60) are not in the list, but
                                // the first four (6011) select "FallbackDiscover".
                                if (int.TryParse(_state.Pan.Substring(0, 6), NumberStyles.Integer, CultureInfo.InvariantCulture, out firstSix))
                                {
                                    if ((firstSix >= 510000 && firstSix <= 559999) || (firstSix >= 222100 && firstSix <= 272099))
                                    {
                                        _state.GatewayRequest.emvmode = "";
                                    }
                                    else
                                    {
                                        int firstTwo = 0;
                                        if (int.TryParse(_state.Pan.Substring(0, 2), NumberStyles.Integer, CultureInfo.InvariantCulture, out firstTwo))
                                        {
                                            if (firstTwo == 62 || firstTwo == 63 || firstTwo == 64 || firstTwo == 65 ||
                                                 firstTwo == 30 || firstTwo == 36 || firstTwo == 38 || firstTwo == 39 ||
                                                 firstTwo == 31 || firstTwo == 33 || firstTwo == 35)
                                            {
                                                _state.GatewayRequest.emvmode = "FallbackDiscover";
                                            }
                                            else
                                            {
                                                int firstFour = 0;
                                                if (int.TryParse(_state.Pan.Substring(0, 4), NumberStyles.Integer, CultureInfo.InvariantCulture, out firstFour))
                                                {
                                                    if (firstFour == 6011)
                                                    {
                                                        _state.GatewayRequest.emvmode = "FallbackDiscover";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A bad read with any D1010 value other than "CNSUP", or with no
                                // D1010 at all, is sent as "FallbackTech".
                                _state.GatewayRequest.emvmode = "FallbackTech";
                            }
                        }
                    }
                }
            }

            switch (_state.PaymentType)
            {
                case PaymentType.EBTCash:
                    _state.GatewayRequest.industry_specifics.Add("ebt", _ctx.TransactionConfiguration.cfg_EBT);
                    break;
                case PaymentType.EBTFoodstamps:
                    _state.GatewayRequest.industry_specifics.Add("ebt", "FS");
                    break;
                case PaymentType.Gift:
                    _state.GatewayRequest.cardtype = "GC";
                    break;
            }

            //encryption
            if (_cmdMgr.IsEncryptionOn && !string.IsNullOrEmpty(_state.Track3))
            {
                _state.GatewayRequest.encryption_type = "TDES";
                _state.GatewayRequest.trackdata = _state.Track3;
            }
            else if (_state.CardSource == CardSource.MANUAL_ENTRY)
            {
                _state.GatewayRequest.cardnumber = _state.Pan;
                // The expiration date is read as two year digits then the month, so "2612" gives
                // year "26" and month "12".
                _state.GatewayRequest.expyear = _state.ExpirationDate.Substring(0, 2);
                _state.GatewayRequest.expmonth = _state.ExpirationDate.Substring(2);
                _state.GatewayRequest.cvv2 = _state.CVV;
            }
            else
            {
                if (_state.CardSource == CardSource.CLESS)
                {
                    _state.GatewayRequest.contactless = "yes";
                }

                if (!string.IsNullOrEmpty(_state.Track1))
                {
                    // Track1 is wrapped in '%' and '?', and Track2 in ';' and '?'. When Track1 is
                    // empty, the += appends the Track2 part to whatever trackdata held before.
                    _state.GatewayRequest.trackdata = '%' + _state.Track1 + '?';
                }

                if (!string.IsNullOrEmpty(_state.Track2))
                {
                    _state.GatewayRequest.trackdata += ';' + _state.Track2 + '?';
                }
            }

            _state.GatewayRequest.pinblock = _state.PINBlock;
            _state.GatewayRequest.ksn = _state.PINKSN;

            _cmdMgr.EnqueueRequest(new ServiceRequest(Post.MSRAuthorizationRequest, _ctx.IsDebug, _ctx.TransURL, _ctx.StatsURL,
                                    _ctx.UsePreconfiguredProxy, _ctx.WebProxy, _cmdMgr, _state.GatewayRequest));
        }
        #endregion

        #region Common Service Call Methods

        /// <summary>
        /// Accepts a 9F6E tag only if it has at least three bytes and the high nibble of the third
        /// byte is below 8, which means its top bit is clear. For example, 0x30 gives 3 and passes,
        /// while 0x80 gives 8 and fails.
        /// </summary>
        private bool ThirdPartyDataHasDeviceType(EMVTag tag9F6E)
        {
            if (tag9F6E.ValueAsByteArray.Length >= 3)
            {
                if ((tag9F6E.ValueAsByteArray[2] >> 4) < 8)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Blocks with no timeout until the cashier's amount arrives, if deferred amount is on and
        /// none has been received yet. SetDeferredAmount or Cancel releases it. The event is then
        /// disposed and set to null, so Cancel only sees null after this point. On cancel the
        /// method returns without parsing or choosing a next step. Otherwise it recomputes the
        /// amounts, shows the line items and goes to "OptionsProcess".
        /// </summary>
        private void DeferredAmountWait()
        {
            SendStatus("Waiting for Cashier");
            if (_state.DoDeferredAmount && _state.DeferredAmount == null)
            {
                _cmdMgr.EnqueueRequest(new FormEntryRequest("MSG.K3Z", "PROMPTLINE1", "Waiting for cashier", true));
                _synchDeferredAmount.WaitOne();
            }

            _synchDeferredAmount.Dispose();
            _synchDeferredAmount = null;
            _state.DeferredAmountDone = true;

            if (_state.AttendantCancelled || _state.UserCancelled)
            {
                return;
            }

            if (!string.IsNullOrWhiteSpace(_state.DeferredAmount.amount))
            {
                // The deferred amount includes tip and surcharge but not cashback. For example,
                // amount "20.00" with cashback 5, gratuity "3.00" and surcharge "1.50" gives
                // TotalAmount 25.00, and the line below gives Amount 25 - 5 - 3 - 1.5 = 15.50. A
                // blank field leaves the existing value unchanged.
                _state.TotalAmount = decimal.Parse(_state.DeferredAmount.amount.Trim(), CultureInfo.InvariantCulture) + _state.Cashback;
            }

            if (!string.IsNullOrWhiteSpace(_state.DeferredAmount.gratuity))
            {
                _state.Tip = decimal.Parse(_state.DeferredAmount.gratuity.Trim(), CultureInfo.InvariantCulture);
            }

            if (!string.IsNullOrWhiteSpace(_state.DeferredAmount.surcharge))
            {
                _state.Surcharge = decimal.Parse(_state.DeferredAmount.surcharge.Trim(), CultureInfo.InvariantCulture);
            }

            _state.Amount = _state.TotalAmount - _state.Cashback - _state.Tip - _state.Surcharge;

            // new decimal(0, 0, 0, false, 2) is zero at two-decimal scale, so any positive tip
            // marks the tip as additional.
            if (_state.Tip > new decimal(0, 0, 0, false, 2))
            {
                _state.TipIsAdditional = true;
            }

            _state.DoTip = _state.DeferredAmount.doTip;

            // Any positive surcharge forces DoSurcharge on; with no surcharge, the request's own
            // flag decides.
            if (_state.Surcharge > new decimal(0, 0, 0, false, 2))
            {
                _state.DoSurcharge = true;
            }
            else
            {
                _state.DoSurcharge = _state.DeferredAmount.doSurcharge;
            }
            ShowLineItems();
            _state.NextStep = new StateMachine.Data() { NextStep = "OptionsProcess" };
        }
        #endregion
       
    }
}
