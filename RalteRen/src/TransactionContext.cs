/*
 * Holds the mutable state of one card transaction: terminal state, card entry details, EMV tags, a
 * status callback, four asynchronous manual-reset events and a cancellation flag. Callers read and
 * set these properties directly. Reset returns the object to a starting state so the same
 * instance, with its same event objects, can serve another transaction. Dispose releases the
 * events and clears references, so Reset must not be called after it.
 */
using System;
using System.Threading.Tasks;
using DeviceFramework.CommonTypes;
using NorlaZa;

namespace RalteRen
{
    internal class TransactionContext : IDisposable
    {
        /// <summary>
        /// Guards only the cancellation flag; every other property is read and written without
        /// locking.
        /// </summary>
        private readonly object _isCancellationRequestedLock = new object();
        private bool _isCancellationRequested;

        public TerminalState State { get; set; }

        public CardEntryMode CardEntryMode { get; set; }

        public CardPhysicalType CardPhysicalType { get; set; }

        public ReadCardExitType ReadCardExitType { get; set; }

        public ContactlessOutcome ContactlessOutcome { get; set; }

        public Parameter[] EmvTags { get; set; }

        public ManualResetEventAsync TxnInitFinished { get; set; }

        public ManualResetEventAsync CardRemovedEvent { get; set; }

        public ManualResetEventAsync AuthConfirmEvent { get; set; }

        public ConfirmStatus TotalConfirmStatus { get; set; }

        public ManualResetEventAsync AuthRequestOrError { get; set; }

        public Func<string, Task> OnStatusUpdate { get; set; }

        public bool ProcessingMessageOverriden { get; set; }
        public bool IsReceived3305 { get; set; }

        /// <summary>
        /// Both the getter and the setter take the lock, so the flag can be set on one thread and
        /// polled on another.
        /// </summary>
        public bool IsCancellationRequested
        {
            get
            {
                lock (_isCancellationRequestedLock)
                {
                    return _isCancellationRequested;
                }
            }
            set
            {
                lock (_isCancellationRequestedLock)
                {
                    _isCancellationRequested = value;
                }
            }
        }

        /// <summary>
        /// All four events start unsignaled. The exit type starts as GoodRead, while Reset sets
        /// NotSet, so a new context and a reset one differ here.
        /// </summary>
        public TransactionContext()
        {
            TxnInitFinished = new ManualResetEventAsync(false);
            CardRemovedEvent = new ManualResetEventAsync(false);
            AuthConfirmEvent = new ManualResetEventAsync(false);
            AuthRequestOrError = new ManualResetEventAsync(false);
            ReadCardExitType = ReadCardExitType.GoodRead;
            State = new TerminalState();
        }

        ~TransactionContext()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Each event is disposed and then nulled, so a second Dispose call, or a later finalizer
        /// run, skips the events already released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (TxnInitFinished != null)
            {
                TxnInitFinished.Dispose();
                TxnInitFinished = null;
            }
            if (CardRemovedEvent != null)
            {
                CardRemovedEvent.Dispose();
                CardRemovedEvent = null;
            }
            if (AuthConfirmEvent != null)
            {
                AuthConfirmEvent.Dispose();
                AuthConfirmEvent = null;
            }
            if (AuthRequestOrError != null)
            {
                AuthRequestOrError.Dispose();
                AuthRequestOrError = null;
            }
            OnStatusUpdate = null;
            State = null;
            EmvTags = null;

            // Only the explicit Dispose call reaches this branch, which stops the finalizer from
            // running Dispose again.
            if (disposing)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Calls Reset on the existing events instead of replacing them, so it throws if Dispose
        /// has already nulled them.
        /// </summary>
        public void Reset()
        {
            State = new TerminalState();
            CardEntryMode = default(CardEntryMode);
            CardPhysicalType = CardPhysicalType.GenericSmartCard;
            ReadCardExitType = ReadCardExitType.NotSet;
            ContactlessOutcome = ContactlessOutcome.Unknown;
            EmvTags = null;
            TxnInitFinished.Reset();
            CardRemovedEvent.Reset();
            AuthConfirmEvent.Reset();
            TotalConfirmStatus = default(ConfirmStatus);
            AuthRequestOrError.Reset();
            OnStatusUpdate = null;
            ProcessingMessageOverriden = false;
            IsReceived3305 = false;
            IsCancellationRequested = false;
        }

        /// <summary>
        /// Clears only the callback and leaves all other state and the events untouched.
        /// </summary>
        public void DisposeOnStatusUpdate()
        {
            OnStatusUpdate = null;
        }
    }
}
