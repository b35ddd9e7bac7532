/*
 * Holds the mutable state of one device payment transaction and lets threads hand control to each
 * other around it. Properties carry the configuration, the device and gateway requests and
 * replies, card and EMV tag data, amounts such as tip, cashback and surcharge, progress flags and
 * the final disposition. Three auto-reset events, created unsignaled, let one thread block in
 * Wait, TipWait or SignatureWait until another thread calls the matching Continue method. Close
 * disposes only the general event and clears it, after which Wait and Continue do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using NorlaZa;
using static TaldeTo.Transact;
using TaldeTo.Devices;
using static TaldeTo.Images;

namespace IngenicoHALInterface 
{ 
    internal class TransactionState 
    { 
        /// <summary>
        /// Each event releases one waiter per Set and then resets itself, so each Wait and Continue
        /// pair is a one-shot handoff that can repeat. Keeping tip and signature on their own
        /// events stops those handoffs from using up the general signal.
        /// </summary>
        private AutoResetEvent _wait;
        private AutoResetEvent _tipWait;
        private AutoResetEvent _signatureWait;
        /// <summary>
        /// Both limits are 3 and are shared by every instance. They are static and not readonly, so
        /// assigning one changes it for all TransactionState objects.
        /// </summary>
        internal static int MAX_CARD_BAD_READ_COUNT = 3;
        internal static int MAX_BAD_PIN_COUNT = 3;

        public TransactionState() 
        { 
            // Passing false leaves each event unsignaled, so the first Wait blocks until a
            // Continue arrives.
            _wait = new AutoResetEvent(false);
            _tipWait = new AutoResetEvent(false);
            _signatureWait = new AutoResetEvent(false);
        } 
        public Boolean IsDebug { get; set; }
	    public String StatsURL { get; set; }
	    public String TransURL { get; set; }
	    public Boolean UsePreconfiguredWebProxy { get; set; }
	    public IWebProxy WebProxy { get; set; }
	    /// <summary>
	    /// The class only stores this callback, which maps one string to a string-keyed dictionary,
	    /// and never invokes it itself.
	    /// </summary>
	    public Func<String, Dictionary<String, String>> IIASCallback { get; set; }						
	    public InternalDeviceTransactionConfig Configuration { get; set; }					
	    public DeviceTransactionRequest Request { get; set; }					
	    public DeviceTransactionReply Reply { get; set; }					
	    public ProcessTransactionRequest GatewayRequest { get; set; }				
	    public ProcessTransactionReply GatewayReply { get; set; }					
	    public List<KeyValuePair<String, String>> Signature { get; set; }					
	    public UploadSignatureReply SignatureGatewayReply { get; set; }					
	    public Boolean IsEncriptionOn { get; set; }					
	    /// <summary>
	    /// Unlike the other flags, this one is nullable, so it can hold null as a third state
	    /// besides true and false.
	    /// </summary>
	    public Boolean? IsEMV { get; set; }					
	    public Boolean EMVSmartCard { get; set; }					
	    public Boolean GenericSmartCard { get; set; }					
	    public Boolean WICSmartCard { get; set; }					
	    public Boolean DamagedInvalidCard { get; set; }					
	    public Boolean Started { get; set; }					
	    public Boolean Cancelled { get; set; }				
	    public Boolean CustomerCancelled { get; set; }						
	    public Boolean Done { get; set; }					
	    public Boolean IsIPP { get; set; }					
	    public Boolean IsISC { get; set; }					
	    public Boolean IsICM { get; set; }					
	    public Boolean IsIUP { get; set; }					
	    public String Pan { get; set; }					
	    public String EquivalentTrackData { get; set; }					
	    public Tag Tag9F02 { get; set; }					
 	    public Tag Tag95 { get; set; }					
	    public Tag Tag9F10 { get; set; }					
	    public Tag Tag9F26 { get; set; }					
	    public Tag Tag57 { get; set; }					
	    public Tag Tag5F20 { get; set; }					
	    public Tag Tag5F24 { get; set; }					
	    public Tag TagFF21 { get; set; }					
	    public String TransactionPreparationResponseTags { get; set; }					
	    public String AccountDataSource { get; set; }					
	    public String TransactionType { get; set; }					
	    public String PaymentType { get; set; }					
	    public Decimal SignatureThreshold { get; set; }					
	    public Boolean IsEMVDebit { get; set; }					
	    public Boolean CVMIsPIN { get; set; }					
	    public Boolean CVMIsSignature { get; set; }					
	    public Decimal Amount { get; set; }					
	    public Decimal Cashback { get; set; }					
	    public Boolean DoTip { get; set; }					
	    public Decimal Tip { get; set; }						
	    public Decimal AdditionalTip { get; set; }						
	    public Boolean DoSurcharge { get; set; }					
	    public Decimal Surcharge { get; set; }						
	    public String SurchargeMessage { get; set; }						
	    public Boolean KeyedEntry { get; set; }					
	    public Boolean EMVCardSwiped { get; set; }					
	    public Boolean EMVCardSwipedMsg { get; set; }					
	    public Boolean ApplicationNotFound { get; set; }					
	    public Boolean ApplicationBlocked { get; set; }					
	    public Boolean CardNotAccepted { get; set; }					
	    /// <summary>
	    /// These counters start at zero, and nothing in this class increments them or checks them
	    /// against the static limits.
	    /// </summary>
	    public Int32 CardBadReadCount { get; set; }					
	    public Int32 BadPINCount { get; set; }					
	    public Boolean EMVError { get; set; }					
	    public String EMVErrorCode { get; set; }					
	    public String Brand { get; set; }					
	    public Boolean ReceivedEMVTransactionPreparationResponse  { get; set; }						
	    public Boolean ReceivedEMVAuthorizationRequest { get; set; }						
	    public Boolean SentEMVAuthorizationResponse { get; set; }						
	    public Boolean ReceivedEMVAuthorizationConfirmation { get; set; }						
	    public List<KeyValuePair<String, String>> PostMSRData { get; set; }						
	    public Boolean IsConfirmingSurcharge { get; set; }						
	    public Boolean HasConfirmedSurcharge { get; set; }					
	    public Boolean IsPosting { get; set; }					
	    public Boolean HasPosted { get; set; }					
	    public Boolean IsReversing { get; set; }					
	    public Boolean HasReversed { get; set; }					
	    public Boolean IsDispositionFromCard { get; set; }					
	    public Disposition DispositionOnline { get; set; }						
	    public Disposition DispositionChip { get; set; }						
	    public String DispositionText { get; set; }						
	    public Boolean D1003_BUG { get; set; }						
	    public Boolean IsPartial { get; set; }						
	    public Decimal ApprovedAmount { get; set; }						
	    public Decimal ApprovedCashback { get; set; }

        public void Wait()
        {
            // After Close, _wait is null, so this returns at once instead of blocking.
            if (_wait != null) { _wait.WaitOne(); }
        }
        public void Continue()
        {
            // If no thread is waiting, the signal stays set and the next Wait returns immediately.
            // A second Continue before that Wait adds nothing, because the event holds at most one
            // signal.
            if (_wait != null) { _wait.Set(); }
        }
        public void Close()
        {
            // The finally block clears the field even if Close throws, so later Wait and Continue
            // calls become no-ops.
            try { _wait.Close(); }
            finally { _wait = null; }
        }
        /// <summary>
        /// These methods work like Wait and Continue on their own events but have no null check.
        /// Close leaves both events untouched.
        /// </summary>
        public void TipWait() { _tipWait.WaitOne(); }
        public void TipContinue() { _tipWait.Set(); }
        public void SignatureWait() { _signatureWait.WaitOne(); }
        public void SignatureContinue() { _signatureWait.Set(); }
    }
}
