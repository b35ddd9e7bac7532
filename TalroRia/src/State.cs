/*
 * Holds the per-transaction data shared by the transaction steps: card read results, EMV tags,
 * amounts, which prompts to run, and the gateway request objects. The constructor requires a
 * connected command manager and creates the StateMachine that drives the given Transaction's
 * steps. It then copies the caller's transaction request into a ProcessTransactionRequest, stamps
 * device identity onto it, and copies its credentials into the reversal, surcharge, health-card,
 * completion and signature-upload requests. Last, it turns configuration strings into Do and Is
 * flags. Steps queue their successors through NextStep, and Dispose tears the state machine down.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using RaldaRio;
using RaldaRio.Commands;
using TaldeTo;
using static TaldeTo.Transact;
using NorlaZa;

namespace TalroRia
{
    public class State : IDisposable
    {
        #region Internal Instance Properties

        /// <summary>
        /// StateMachine.Go writes the step name here just before invoking that step, and it stops
        /// its loop once the value is "End".
        /// </summary>
        internal string CurrentStep { get; set; }

        /// <summary>
        /// Write-only: assigning a value queues that step on the state machine. After Dispose the
        /// field is null, so the assignment is silently dropped.
        /// </summary>
        internal StateMachine.Data NextStep
        {
            set
            {
                _stateMachine?.Add(value);
            }
        }

        #endregion

        #region Public Instance Properties

        public bool EndProcessed { get; set; }

        public bool UserCancelled { get; set; }

        public bool AttendantCancelled { get; set; }
        public bool EMVBadRead { get; set; }

        public bool CLESSSwitchInterface { get; set; }
        public int EMVBadReadCount { get; set; }
        public int CLESSBadReadCount { get; set; }

        public bool EMVQuickChipCardRemoval { get; set; }

        public bool EMVTermCapsReceived { get; set; }

        public bool EMVResponseSent { get; set; }

        public bool IsPosting { get; set; }

        public bool HasPosted { get; set; }

        public bool IsMSRAllowed { get; set; }

        public bool IsEMVAllowed { get; set; }

        public bool IsCLSAllowed { get; set; }

        public bool IsMSRDebitAllowed { get; set; }

        public bool IsMSRCreditAllowed { get; set; }

        public bool IsMSREBTAllowed { get; set; }

        public bool IsMSRFoodStampsAllowed { get; set; }

        public bool IsMSRGiftAllowed { get; set; }

        public bool DoKeyedEntry { get; set; }

        public bool DoQuickChip { get; set; }

        public bool DoConfirmAmount { get; set; }

        public bool DoCashback { get; set; }

        public bool CashbackDone { get; set; }

        public bool DoTip { get; set; }

        public bool TipDone { get; set; }

        public bool DoSurcharge { get; set; }

        public bool SurchargeDone { get; set; }

        public bool DoDeferredAmount { get; set; }
        public bool DeferredAmountDone { get; set; }


        public bool DoIIAS { get; set; }

        public bool IIASDone { get; set; }
        public bool TipIsAdditional { get; set; }
        public bool TipIsPercent { get; set; }

        public int[] TipKeyValues { get; set; }

        public string[] TipKeyLabels { get; set; }

        public decimal[] CashbackKeyValues { get; set; }

        public string[] CashbackKeyLabels { get; set; }

        public string CardReadRequestDevices { get; set; }

        public List<PaymentType> PaymentTypesAllowed { get; set; }

        public CardSource CardSource { get; set; }

        public decimal TotalAmount { get; set; }

        public PaymentType PaymentType { get; set; }

        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// An EMV chip card was read.
        /// </summary>
        public bool IsEMV
        {
            // True only for a contact chip read; a contactless EMV read is reported by IsEMVCless
            // instead, so the two are never true together.
            get { return (CardSource == CardSource.EMV); }
        }

        /// <summary>
        /// EMV Contactless
        /// </summary>
        public bool IsEMVCless
        {
            // Compares against CardSource.EMV_CLESS only, so a contact chip read leaves this
            // false.
            get { return (CardSource == CardSource.EMV_CLESS); }
        }

        public EMVStatus EMVStatus { get; set; }

        public List<EMVTag> EMVTrack2EquivalentData { get; set; }

        public List<EMVTag> EMVAuthorizationRequest { get; set; }

        public string AuthorizationRequestNonEMVCompliantTags { get; set; }

        public List<EMVTag> EMVAuthorizationConfirmationResponse { get; set; }

        public List<EMVTag> EMVReplyTags { get; set; }

        public EMVTag D1003 { get; set; }

        public EMVTag D1010 { get; set; }

        public bool UnableToFallback { get; set; }


        public EMVTag AuthorizationResponseCode { get; set; }

        public AUC AUC { get; set; }

        public CVM CVM { get; set; }

        public TVR TVR { get; set; }

        public string CLESSMagstripeAID { get; set; }
        public string CLESSMagstripeDeviceType { get; set; }

        public int BadPINCount { get; set; }

        public string ServiceCode { get; set; }

        public string Brand { get; set; }

        public string Pan { get; set; }

        public string Track1 { get; set; }

        public string Track2 { get; set; }

        public string Track3 { get; set; }

        public string ExpirationDate { get; set; }

        public string CVV { get; set; }

        public string PINBlock { get; set; }

        public string PINKSN { get; set; }

        public decimal Cashback { get; set; }

        public decimal AdditionalTip { get; set; }

        public string SurchargeMessage { get; set; }

        public decimal SignatureThreshold { get; set; }

        public bool PreserveReply { get; set; }

        public bool IsPartialApproval { get; set; }

        public Disposition DispositionHost { get; set; }

        public Disposition DispositionCard { get; set; }

        public int GatewayID { get; set; }

        public bool ForceSignature { get; set; }

        public SignatureStatus SignatureStatus { get; set; }

        public int SignatureNumberBlocks { get; set; }

        public int SignatureBlockCount { get; set; }

        public StringBuilder SignatureData { get; set; }

        public GetSurchargeRequest GatewaySurchargeRequest { get; set; }

        public GetHealthCardRequest GatewayHealthCardRequest { get; set; }

        public ProcessTransactionRequest GatewayRequest { get; set; }

        public ProcessTransactionCompletionRequest GatewayCompletionRequest { get; set; }

        public ProcessTransactionRequest GatewayReverseRequest { get; set; }

        public TaldeTo.Images.UploadSignatureRequest UploadSignatureRequest { get; set; }

        public DeviceTransactionReply Reply { get; set; }

        public IsHealthCardSvcResult IsHealthCardSvcResult { get; set; }
        public DeviceDeferredAmountRequest DeferredAmount { get; set; }

        #endregion

        #region Private Instance Fields

        /// <summary>
        /// Amount, Tip and Surcharge each have their own SpinLock, so a reader on another thread
        /// sees a whole decimal; C# does not guarantee atomic reads or writes of a 16-byte decimal.
        /// SpinLock is a mutable struct, so it must stay a plain field entered in place, because a
        /// copy would be a separate lock.
        /// </summary>
        private SpinLock _amountSLock;

        private decimal _amount;

        private SpinLock _tipSLock;

        private decimal _tip;

        private SpinLock _surchargeSLock;

        private decimal _surcharge;

        #endregion

        #region Public Instance Properties

        public decimal Amount
        {
            get
            {
                // The lock-taken flag is set only if Enter succeeds, so the finally block exits
                // only a lock that was actually acquired, even if Enter throws.
                var l = false;
                try
                {
                    _amountSLock.Enter(ref l);
                    return _amount;
                }
                finally
                {
                    if (l)
                        _amountSLock.Exit();
                }
            }

            set
            {
                var l = false;
                try
                {
                    _amountSLock.Enter(ref l);
                    _amount = value;
                }
                finally
                {
                    if (l)
                        _amountSLock.Exit();
                }
            }
        }

        /// <summary>
        /// Same lock pattern as Amount, guarded by its own _tipSLock so tip updates never wait on
        /// amount updates.
        /// </summary>
        public decimal Tip
        {
            get
            {
                var l = false;
                try
                {
                    _tipSLock.Enter(ref l);
                    return _tip;
                }
                finally
                {
                    if (l)
                        _tipSLock.Exit();
                }
            }

            set
            {
                var l = false;
                try
                {
                    _tipSLock.Enter(ref l);
                    _tip = value;
                }
                finally
                {
                    if (l)
                        _tipSLock.Exit();
                }
            }
        }

        /// <summary>
        /// Same lock pattern again, guarded by _surchargeSLock.
        /// </summary>
        public decimal Surcharge
        {
            get
            {
                var l = false;
                try
                {
                    _surchargeSLock.Enter(ref l);
                    return _surcharge;
                }
                finally
                {
                    if (l)
                        _surchargeSLock.Exit();
                }
            }

            set
            {
                var l = false;
                try
                {
                    _surchargeSLock.Enter(ref l);
                    _surcharge = value;
                }
                finally
                {
                    if (l)
                        _surchargeSLock.Exit();
                }
            }
        }

        #endregion

        #region Internal Instance Fields

        /// <summary>
        /// Created in the constructor and set to null by Dispose; NextStep checks it for null
        /// before queuing.
        /// </summary>
        internal StateMachine _stateMachine;

        #endregion

        #region Public Constructors

        /// <summary>
        /// Throws ApplicationException before anything is built if the command manager reports no
        /// connection, so a State always starts with a live device.
        /// </summary>
        public State(Transaction trx, Context ctx, CommandManager cmdMgr)
        {
            if (!cmdMgr.Connected)
                throw new ApplicationException("Not connected.");

            // The state machine takes the step methods from trx, and trx's State is what Go
            // updates, so trx is expected to own this State.
            _stateMachine = new StateMachine(trx);
            Reply = new DeviceTransactionReply();
            // GatewayRequest is built by passing ctx.TransactionRequest through Converters into a
            // fresh ProcessTransactionRequest instance.
            GatewayRequest = (ProcessTransactionRequest)Converters.FromDictionaryToObject(Converters.FromObjectToDictionary(ctx.TransactionRequest), new ProcessTransactionRequest());
            // Defaults the clerk to "ADMIN" when the username is just the client id and no clerk
            // name was given. For example, clientid 1234 with username "1234" and a blank
            // clerkname gives "ADMIN"; username "bob" leaves clerkname as it is.
            if (GatewayRequest.username == GatewayRequest.clientid.ToString(CultureInfo.InvariantCulture) && string.IsNullOrWhiteSpace(GatewayRequest.clerkname))
            {
                GatewayRequest.clerkname = "ADMIN";
            }

            // Device make, model, serial number and EMV kernel come from the characteristics the
            // connected device reports.
            GatewayRequest.devicemake = cmdMgr.DeviceCaracteristics["MANUFACTURE"];
            GatewayRequest.devicemodel = cmdMgr.DeviceCaracteristics["DEVICE"];
            GatewayRequest.deviceserialno = cmdMgr.DeviceCaracteristics["MANUFACTURING_SERIAL_NUMBER"];
            GatewayRequest.emvkernel = cmdMgr.DeviceCaracteristics["EMV_DC_KERNEL_TYPE"];
            GatewayRequest.readerpresent = "yes";
            GatewayRequest.chipreaderpresent = "yes";
            GatewayRequest.pinpadpresent = "yes";
            // contactless starts as "no" here, while contactlessreader follows the configuration:
            // a contactlessMode of "None" in any letter case gives "no", and any other value gives
            // "yes".
            GatewayRequest.contactless = "no";
            GatewayRequest.contactlessreader = ctx.TransactionConfiguration.cfg_contactlessMode.Equals("None", StringComparison.InvariantCultureIgnoreCase) ? "no" : "yes";
            // Appends "E" only when the upper-cased version has none, so "4.2" becomes "4.2E"
            // while "4.2e" stays as it is.
            if (!GatewayRequest.version.ToUpper().Contains("E"))
                GatewayRequest.version += "E";
            // dllversion becomes a comma-separated list of name=version pairs, with the RBA entry
            // first and then one entry per runtime component, for example "RBA=1.0,X=2.0".
            GatewayRequest.dllversion = cmdMgr.RBAVersion.Name + "=" + cmdMgr.RBAVersion.Version;

            foreach (Ingenico.RuntimeVersion rV in Ingenico.RuntimeEnvironment)
            {
                GatewayRequest.dllversion += "," + rV.Name + "=" + rV.Version;

            }

            GatewayRequest.emvmode = "";
            GatewayRequest.encryption_type = "";
            if (DoKeyedEntry)
            {
                GatewayRequest.cardpresent = "no";
            }
            else
            {
                GatewayRequest.cardpresent = "yes";
            }
            // The reversal request gets only the identity, credential, clerk and device fields
            // copied from GatewayRequest; amounts and card data are left unset here.
            GatewayReverseRequest = new ProcessTransactionRequest();
            GatewayReverseRequest.username = GatewayRequest.username;
            GatewayReverseRequest.password = GatewayRequest.password;
            GatewayReverseRequest.clientid = GatewayRequest.clientid;
            GatewayReverseRequest.siteid = GatewayRequest.siteid;
            GatewayReverseRequest.priceid = GatewayRequest.priceid;
            GatewayReverseRequest.product = GatewayRequest.product;
            GatewayReverseRequest.version = GatewayRequest.version;
            GatewayReverseRequest.key = GatewayRequest.key;
            GatewayReverseRequest.clerkname = GatewayRequest.clerkname;
            GatewayReverseRequest.deviceid = GatewayRequest.deviceid;
            GatewayReverseRequest.dllversion = GatewayRequest.dllversion;
            GatewayReverseRequest.devicemake = GatewayRequest.devicemake;
            GatewayReverseRequest.devicemodel = GatewayRequest.devicemodel;
            GatewayReverseRequest.deviceserialno = GatewayRequest.deviceserialno;
            GatewayReverseRequest.emvkernel = GatewayRequest.emvkernel;
            GatewayReverseRequest.contactlessreader = GatewayRequest.contactlessreader;

            // The surcharge and health-card requests receive only the credentials plus client and
            // site ids.
            GatewaySurchargeRequest = new GetSurchargeRequest();
            GatewaySurchargeRequest.username = GatewayRequest.username;
            GatewaySurchargeRequest.password = GatewayRequest.password;
            GatewaySurchargeRequest.clientid = GatewayRequest.clientid;
            GatewaySurchargeRequest.siteid = GatewayRequest.siteid;

            GatewayHealthCardRequest = new GetHealthCardRequest();
            GatewayHealthCardRequest.username = GatewayRequest.username;
            GatewayHealthCardRequest.password = GatewayRequest.password;
            GatewayHealthCardRequest.clientid = GatewayRequest.clientid;
            GatewayHealthCardRequest.siteid = GatewayRequest.siteid;

            // The completion request carries only username and password, and the signature upload
            // adds siteid but no clientid.
            GatewayCompletionRequest = new ProcessTransactionCompletionRequest();
            GatewayCompletionRequest.username = GatewayRequest.username;
            GatewayCompletionRequest.password = GatewayRequest.password;

            UploadSignatureRequest = new TaldeTo.Images.UploadSignatureRequest();
            UploadSignatureRequest.username = GatewayRequest.username;
            UploadSignatureRequest.password = GatewayRequest.password;
            UploadSignatureRequest.siteid = GatewayRequest.siteid;

            // Card source and both dispositions start as UNKNOWN until a card is read or the host
            // replies.
            CardSource = CardSource.UNKNOWN;
            DispositionHost = Disposition.UNKNOWN;
            DispositionCard = Disposition.UNKNOWN;

            // Most options below accept "Yes" in any letter case or exactly "1"; any other value
            // leaves the flag at its default of false. For example, "YES" enables PIN debit, while
            // "true" or "0" do not.
            if (ctx.TransactionConfiguration.cfg_PINdebit.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_PINdebit.Equals("1"))
            {
                IsMSRDebitAllowed = true;
            }
            if (ctx.TransactionConfiguration.cfg_credit.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_credit.Equals("1"))
            {
                IsMSRCreditAllowed = true;
            }
            // EBT works the other way round: any value except "None" (in any letter case) enables
            // it, including an empty string.
            if (!ctx.TransactionConfiguration.cfg_EBT.Equals("None", StringComparison.InvariantCultureIgnoreCase))
            {
                IsMSREBTAllowed = true;
            }
            if (ctx.TransactionConfiguration.cfg_FoodStamps.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_FoodStamps.Equals("1"))
            {
                IsMSRFoodStampsAllowed = true;
            }
            if (ctx.TransactionConfiguration.cfg_gift.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_gift.Equals("1"))
            {
                IsMSRGiftAllowed = true;
            }
            if (ctx.TransactionConfiguration.cfg_cashback.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_cashback.Equals("1"))
            {
                DoCashback = true;
            }
            if (ctx.TransactionConfiguration.cfg_tip.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_tip.Equals("1"))
            {
                DoTip = true;
            }
            // Surcharge is on when configured, or otherwise when the request carries a surcharge
            // amount above zero.
            if (ctx.TransactionConfiguration.cfg_surcharge.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_surcharge.Equals("1"))
            {
                DoSurcharge = true;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(ctx.TransactionRequest.surcharge))
                {
                    // The amount is parsed with the invariant culture after trimming, so " 1.50"
                    // enables surcharge, while "0", "-2" or unparsable text leave it off.
                    if (decimal.TryParse(ctx.TransactionRequest.surcharge.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out var amt) && amt > 0.00m)
                    {
                        DoSurcharge = true;
                    }
                }
            }
            if (ctx.TransactionConfiguration.cfg_manualEnabled.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_manualEnabled.Equals("1"))
            {
                DoKeyedEntry = true;
            }
            // IIAS has no configuration string; supplying either IIAS callback on the Context is
            // enough to turn it on.
            if (ctx.IIASCallback != null || ctx.IIASBINLookupCallback != null)
            {
                DoIIAS = true;
            }

            if (ctx.TransactionConfiguration.cfg_swipeEnabled.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_swipeEnabled.Equals("1"))
            {
                IsMSRAllowed = true;
            }
            if (ctx.TransactionConfiguration.cfg_emvEnabled.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_emvEnabled.Equals("1"))
            {
                IsEMVAllowed = true;
            }
            // Contactless is allowed for "EMV" in any letter case or for exactly "MSR"; the MSR
            // comparison is case-sensitive, so "msr" does not match.
            if (ctx.TransactionConfiguration.cfg_contactlessMode.Equals("EMV", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_contactlessMode.Equals("MSR"))
            {
                IsCLSAllowed = true;
            }
            // Unlike the other flags, DoConfirmAmount is assigned in both branches, so its final
            // value always comes from cfg_totals.
            if (ctx.TransactionConfiguration.cfg_totals.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_totals.Equals("1"))
            {
                DoConfirmAmount = true;
            }
            else
            {
                DoConfirmAmount = false;
            }
            if (ctx.TransactionConfiguration.cfg_deferredAmount.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_deferredAmount.Equals("1"))
            {
                DoDeferredAmount = true;
            }
            if (ctx.TransactionConfiguration.cfg_quickchip.Equals("Yes", StringComparison.InvariantCultureIgnoreCase) ||
                ctx.TransactionConfiguration.cfg_quickchip.Equals("1"))
            {
                DoQuickChip = true;
            }



        }

        #endregion

        #region Public Instance Methods

        /// <summary>
        /// Takes a local copy so a concurrent null cannot cause a fault, ignores any exception from
        /// the state machine's own Dispose, and then clears the field. After that, a second Dispose
        /// returns early and NextStep assignments are dropped.
        /// </summary>
        public void Dispose()
        {
            var stateMachine = _stateMachine;
            if (stateMachine == null)
                return;
            try
            {
                stateMachine.Dispose();
            }
            catch { }

            _stateMachine = null;
        }
        #endregion
    }
}
