/*
 * Declares the types behind interactive prompts: entry field kinds and their validation state,
 * selection categories, merchant decisions, and the event delegates raised through IInteractive
 * for status, totals, selection, confirmation, signature and entry. Every delegate follows the
 * sender plus event-args pattern.
 */
using System.Collections.Generic;

namespace NorlaZa
{
    /// <summary>
    /// Incomplete is 0, so an unset ValidationResult is Incomplete rather than Invalid.
    /// </summary>
    public enum ValidationResult
    {
        Incomplete,
        Valid,
        Invalid,
    }

    public enum PromptEntryTypes
    {
        Text,
        Number,
        Amount,
        List,
        Country,
        State,
        Address,
        Zip,
        Cvv,
        ExpiryDate,
        Email
    }

    public interface IPromptEntry
    {
        string Name { get; }
        /// <summary>
        /// Typed as object, so a consumer must cast it to whatever the entry type holds.
        /// </summary>
        object Value { get; }
        PromptEntryTypes PromptEntryType { get; }
        /// <summary>
        /// Returns a three-state ValidationResult rather than a bool, so an entry still being
        /// filled in can be told apart from one that failed.
        /// </summary>
        ValidationResult IsValid { get; }
        /// <summary>
        /// Reports whether the entry must be given, separately from whether it is valid.
        /// </summary>
        bool Required { get; }
    }

    /// <summary>
    /// Each event carries its own args type, so a subscriber handles only the kinds of interaction
    /// it needs.
    /// </summary>
    public interface IInteractive
    {
        event MessageEventHandler StatusUpdate;
        event TotalsUpdateEventHandler TotalsUpdate;

        event UserSelectEventHandler UserSelect;
        event UserConfirmEventHandler UserConfirm;
        event UserSignatureEventHandler UserSignature;
        event UserEntryEventHandler UserEntry;
    }

    public delegate void MessageEventHandler(
        object sender,
        MessageEventArgs eventArgs);

    public delegate void ResultEventHandler(
        object sender,
        ResultEventArgs eventArgs);

    public enum UserSelectionType
    {
        Gratuity,
        Cashback,
        CardType,
        Lines,
        Boxes
    }

    public interface IUserSelectionOption
    {
        string Name { get; }
        bool Required { get;  }
    }

    public delegate void UserSelectEventHandler(
        object sender,
        UserSelectEventArgs eventArgs);

    public delegate void UserConfirmEventHandler(
        object sender,
        UserConfirmEventArgs eventArgs);

    public enum MerchantDecision
    {
        RequestChipApproval,
        RequestOnlineTransaction,
        RequestChipDecline
    }

    public delegate void TotalsUpdateEventHandler(
        object sender,
        TotalsUpdateEventArgs eventArgs);

    public delegate void UserSignatureEventHandler(
        object sender,
        UserSignatureEventArgs eventArgs);

    public delegate void UserEntryEventHandler(
        object sender,
        UserEntryEventArgs eventArgs);
}
