namespace RalteRen
{
    /// <summary>
    /// Enumeration of the possible outcomes of a single contactless transaction.
    /// </summary>
    public enum ContactlessOutcome
    {
        /// <summary>Unknown, a result could not be determined.</summary>
        Unknown,
        /// <summary>Transaction was approved offline after card processing.</summary>
        OfflineApproved,
        /// <summary>Transaction was approved online.</summary>
        OnlineApproved,
        /// <summary>The card has requested online processing.</summary>
        OnlineRequested,
        /// <summary>The transaction has been declined.</summary>
        NormalDecline,
        /// <summary>The transaction was rejected but another contactless method can be attempted.</summary>
        TryAnotherInterface,
        /// <summary>The cardholder is required to enter a passcode before attempting to retap the card.</summary>
        EnterPassCodeAndRetap
    }
}
