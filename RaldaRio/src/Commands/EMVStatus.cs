/*
 * Models the EMV transaction status message in both directions and turns the device's reply into
 * yes/no answers. Both constructors use message ID M33_05. The two-argument constructor builds a
 * ToDevice request with three fixed values plus the caller's update and suspend step strings. The
 * parameterless constructor builds a FromDevice template of response parameter IDs without values.
 * Every property looks up one response entry by ParameterId with First and compares its Value to a
 * one-character code, so the properties are meaningful only on an instance from the parameterless
 * constructor, once the entry being read has a Value.
 */
using System.Collections.Generic;
using System.Linq;
using RBA_SDK;

namespace RaldaRio.Commands
{
    public class EMVStatus : CommandEMV
    {
        /// <summary>
        /// Status
        /// </summary>
        public EMVStatus( string emvUpdateSteps, string emvSuspendSteps )
            : base( MESSAGE_ID.M33_05_EMV_TRANSACTION_INITIATION, false, CommandDirection.ToDevice )
        {
            // Only RequestParameterList is built here. The properties below read
            // ResponseParameterList, which this constructor does not set.
            RequestParameterList = new List<CommandParameter>();
            
            // The first three entries are the same for every request, and only the two step
            // strings come from the caller.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.acknowledgeEMVStatus, Value = "00" } );

            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.allowEMVFallBack, Value = "0" } );

            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.allowedEMVCardTypes, Value = "0" } );

            // Both step strings are stored as given, and nothing here checks their format or null.
            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvStatusUpdateSteps, Value = emvUpdateSteps } );

            RequestParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvStatusSuspendSteps, Value = emvSuspendSteps } );            
        }

        /// <summary>
        /// Result
        /// </summary>
        public EMVStatus()
            : base( MESSAGE_ID.M33_05_EMV_TRANSACTION_INITIATION, false, CommandDirection.FromDevice )
        {
            // Each response entry gets an ID but no Value. The properties find entries by ID, not
            // by position, so the order here does not change what they return.
            ResponseParameterList = new List<CommandParameter>();

            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.transactionResult } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.languageSelection } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.applicationSelectioin } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.applicationConfirmation } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.applicationAccepted } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.amountConfirmation } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.amountAccepted } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.lastPINTryInd } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.offlinePINStatus } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.offlinePINDataLength } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.offlinePINData } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.offlinePINResult } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.offlinePINTryCounter } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.cancelStatus } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.unreadableCardInd } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.cardOrApplicationBlockedInd } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.errorDetectedStatus } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.prematureCardRemovalInd } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.cardOrApplictionSupInd } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.applicationLabelDisplayed } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.pinEntryRequired } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.signatureRequestInd } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.signatureResult } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.executionBit } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.onlinePINReqInd } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.onlinePINResult } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.currentEMVStep } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvWarning } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.cashbackStatus } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.emvTerminalAbortTransaction } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.cryptogramInfoData } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.CVMResults } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.EMVCardLabel } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.applicationType } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.applicationCryptogram } );
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.terminalVerificationResults } );
            
            ResponseParameterList.Add( new CommandParameter() { ParameterId = PARAMETER_ID.transactionStatusInformation } );
        }

        /// <summary>
        /// True for any transactionResult other than "-", so "A", "D" and "C" all count.
        /// TransactionIsCompleted, by contrast, is true only for exactly "C". First throws
        /// InvalidOperationException if the list has no transactionResult entry, and a null Value
        /// throws NullReferenceException when Equals is called on it.
        /// </summary>
        public bool TransactionCompleted
        {
            get
            {
                // Every getter scans the list again on each call and caches nothing, so a Value
                // changed after construction is always seen.
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.transactionResult ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True only when transactionResult is exactly "A". string.Equals is ordinal and
        /// case-sensitive, so "a" or "A " with a trailing space gives false.
        /// </summary>
        public bool TransactionIsApproved
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.transactionResult ).Value.Equals( "A" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// For example, "C" makes both this and TransactionCompleted true, while "A" makes
        /// TransactionCompleted true but this false.
        /// </summary>
        public bool TransactionIsCompleted
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.transactionResult ).Value.Equals( "C" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True only for exactly "D". Because TransactionIsApproved, TransactionIsCompleted,
        /// TransactionIsDeclined, TransactionIsError and TransactionIsFallback each test a
        /// different single value of the same entry, at most one of them is true at a time.
        /// </summary>
        public bool TransactionIsDeclined
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.transactionResult ).Value.Equals( "D" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True only for exactly "E", read from the same transactionResult entry.
        /// </summary>
        public bool TransactionIsError
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.transactionResult ).Value.Equals( "E" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True only for exactly "F", read from the same transactionResult entry.
        /// </summary>
        public bool TransactionIsFallback
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.transactionResult ).Value.Equals( "F" ) )
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Any applicationSelectioin value other than "-" counts as selected.
        /// </summary>
        public bool ApplicationSelected
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.applicationSelectioin ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for any applicationConfirmation value other than "-".
        /// </summary>
        public bool ApplicationConfirmed
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.applicationConfirmation ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Reads the same applicationConfirmation entry as ApplicationConfirmed but requires
        /// exactly "A". A value of "A" makes both properties true, while any other value except "-"
        /// makes only ApplicationConfirmed true.
        /// </summary>
        public bool ApplicationAccepted
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.applicationConfirmation ).Value.Equals( "A" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True for any amountConfirmation value other than "-".
        /// </summary>
        public bool AmountConfirmed
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.amountConfirmation ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Uses the same entry as AmountConfirmed but requires exactly "A", so "A" makes both true
        /// and any other value except "-" makes only AmountConfirmed true.
        /// </summary>
        public bool AmountAccepted
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.amountConfirmation ).Value.Equals( "A" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True for any lastPINTryInd value other than "-".
        /// </summary>
        public bool LastPINTry
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.lastPINTryInd ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True only for "P". OfflinePINBypassed reads the same offlinePINStatus entry and needs
        /// "B", so the two are never true together.
        /// </summary>
        public bool OfflinePINEntered
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.offlinePINStatus ).Value.Equals( "P" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True only when offlinePINStatus is exactly "B".
        /// </summary>
        public bool OfflinePINBypassed
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.offlinePINStatus ).Value.Equals( "B" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True for any cancelStatus value other than "-".
        /// </summary>
        public bool TransactionCancelled
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.cancelStatus ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True for any unreadableCardInd value other than "-".
        /// </summary>
        public bool UnreadableCard
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.unreadableCardInd ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Reads the same unreadableCardInd entry as UnreadableCard but requires exactly "I", so
        /// "I" makes both true and any other value except "-" makes only UnreadableCard true.
        /// </summary>
        public bool FallbackAllowed
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.unreadableCardInd ).Value.Equals( "I" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True for any cardOrApplicationBlockedInd value other than "-".
        /// </summary>
        public bool CardOrApplicationBlocked
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.cardOrApplicationBlockedInd ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True for any errorDetectedStatus value other than "-".
        /// </summary>
        public bool ErrorDetected
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.errorDetectedStatus ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Reads the same entry as ErrorDetected and requires exactly "X", so a value of "X" makes
        /// both properties true.
        /// </summary>
        public bool ApplictionIsExpired
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.errorDetectedStatus ).Value.Equals( "X" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True for any prematureCardRemovalInd value other than "-".
        /// </summary>
        public bool PrematureCardRemoval
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.prematureCardRemovalInd ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True for any cardOrApplictionSupInd value other than "-".
        /// </summary>
        public bool CardNoSupported
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.cardOrApplictionSupInd ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// True for any signatureRequestInd value other than "-", including "S".
        /// </summary>
        public bool SignatureRequested
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.signatureRequestInd ).Value.Equals( "-" ) )
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// False for "-" and "S" and true for any other value. With "R", this property,
        /// SignatureRequested and SignatureRequestIsPaper are all true. With "S",
        /// SignatureRequested is true but this is false.
        /// </summary>
        public bool SignatureRequestCompleted
        {
            get
            {
                // The value is fetched once and tested twice, so only one list scan is needed.
                var str = ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.signatureRequestInd ).Value;
                if ( str.Equals( "-" ) || str.Equals( "S" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True only for exactly "R", which also makes SignatureRequestCompleted true.
        /// </summary>
        public bool SignatureRequestIsPaper
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.signatureRequestInd ).Value.Equals( "R" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Reads executionBit and is true only for the text "1". Any other value, such as "0" or
        /// "-", gives false.
        /// </summary>
        public bool EMVFlowSuspended
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.executionBit ).Value.Equals( "1" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// This property and the six OnlinePIN properties after it all read onlinePINResult and
        /// each test a different letter (R, A, B, C, E, I, D), so at most one of the seven is true.
        /// </summary>
        public bool OnlinePINRequested
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.onlinePINResult ).Value.Equals( "R" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public bool OnlinePINAccepted
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.onlinePINResult ).Value.Equals( "A" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public bool OnlinePINBypassed
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.onlinePINResult ).Value.Equals( "B" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public bool OnlinePINCancelled
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.onlinePINResult ).Value.Equals( "C" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public bool OnlinePINError
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.onlinePINResult ).Value.Equals( "E" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public bool OnlinePINInvalid
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.onlinePINResult ).Value.Equals( "I" ) )
                {
                    return false;
                }
                return true;
            }
        }
        public bool OnlinePINDeclined
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.onlinePINResult ).Value.Equals( "D" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Returns the raw currentEMVStep text without interpreting it. First throws if the entry
        /// is missing, but a null Value is returned as null rather than throwing.
        /// </summary>
        public string CurrentStep
        {
            get
            {
                return ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.currentEMVStep ).Value;
            }
        }
        /// <summary>
        /// True only for "R". CashbackCompleted reads the same cashbackStatus entry and needs "C",
        /// so the two are never true together.
        /// </summary>
        public bool CashbackRequested
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.cashbackStatus ).Value.Equals( "R" ) )
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// True only when cashbackStatus is exactly "C".
        /// </summary>
        public bool CashbackCompleted
        {
            get
            {
                if ( !ResponseParameterList.First( x => x.ParameterId == PARAMETER_ID.cashbackStatus ).Value.Equals( "C" ) )
                {
                    return false;
                }
                return true;
            }
        }
    }
}
