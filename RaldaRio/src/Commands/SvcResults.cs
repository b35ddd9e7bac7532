/*
 * Carries each gateway call's outcome back into the command pipeline as a FromService command, so
 * results flow like terminal messages. Each subclass ties one Constants message id to one reply
 * type and has two constructors. One flattens a reply into parameters through ToCommandParameter;
 * the other wraps the exception the call threw. Handlers tell the outcomes apart by message id,
 * then by whether Ex is set.
 */
using System;
using System.Collections.Generic;

namespace RaldaRio.Commands
{
    /// <summary>
    /// A gateway call's outcome coming back through the command manager: the reply's fields as
    /// "name|value" parameters, or the exception the call threw (Ex).
    /// </summary>
    public abstract class SvcResult : Command
    {
        /// <summary>
        /// Null for results built from a reply.
        /// </summary>
        public Exception Ex { get; private set; }

        /// <summary>
        /// No synchronous response is expected, because a result answers a request and is not
        /// itself answered.
        /// </summary>
        protected SvcResult(RBA_SDK.MESSAGE_ID messageID, List<CommandParameter> reply, Exception ex) : base(messageID, false, CommandDirection.FromService)
        {
            // An exception result gets an empty list rather than null, so handlers can iterate the
            // parameters without a null check.
            ResponseParameterList = reply ?? new List<CommandParameter>();
            Ex = ex;
        }
    }

    public class GetSurchargeSvcResult : SvcResult
    {
        /// <summary>
        /// Replies arrive as name-and-value parameters produced by ToCommandParameter.
        /// </summary>
        public GetSurchargeSvcResult(TaldeTo.Transact.GetSurchargeReply reply) : base(Constants.GetSurchargeSvcResult, reply.ToCommandParameter(), null) { }
        public GetSurchargeSvcResult(Exception ex) : base(Constants.GetSurchargeSvcResult, null, ex) { }
    }

    public class IsHealthCardSvcResult : SvcResult
    {
        public IsHealthCardSvcResult(TaldeTo.Transact.GetHealthCardReply reply) : base(Constants.IsHealthCardSvcResult, reply.ToCommandParameter(), null) { }
        public IsHealthCardSvcResult(Exception ex) : base(Constants.IsHealthCardSvcResult, null, ex) { }
    }

    public class MSRAuthorizationSvcResult : SvcResult
    {
        /// <summary>
        /// MSR and EMV authorization share ProcessTransactionReply, so only the message id tells
        /// these results apart.
        /// </summary>
        public MSRAuthorizationSvcResult(TaldeTo.Transact.ProcessTransactionReply reply) : base(Constants.MSRAuthorizationSvcResult, reply.ToCommandParameter(), null) { }
        public MSRAuthorizationSvcResult(Exception ex) : base(Constants.MSRAuthorizationSvcResult, null, ex) { }
    }

    public class EMVAuthorizationSvcResult : SvcResult
    {
        public EMVAuthorizationSvcResult(TaldeTo.Transact.ProcessTransactionReply reply) : base(Constants.EMVAuthorizationSvcResult, reply.ToCommandParameter(), null) { }
        public EMVAuthorizationSvcResult(Exception ex) : base(Constants.EMVAuthorizationSvcResult, null, ex) { }
    }

    public class EMVReverseAuthorizationSvcResult : SvcResult
    {
        /// <summary>
        /// Reversal and offline chip decline reuse ProcessTransactionReply as well; dispatch must
        /// go by message id, not by reply type.
        /// </summary>
        public EMVReverseAuthorizationSvcResult(TaldeTo.Transact.ProcessTransactionReply reply) : base(Constants.EMVReverseAuthorizationSvcResult, reply.ToCommandParameter(), null) { }
        public EMVReverseAuthorizationSvcResult(Exception ex) : base(Constants.EMVReverseAuthorizationSvcResult, null, ex) { }
    }

    public class EMVOfflineChipDeclinedSvcResult : SvcResult
    {
        public EMVOfflineChipDeclinedSvcResult(TaldeTo.Transact.ProcessTransactionReply reply) : base(Constants.EMVOfflineChipDeclinedSvcResult, reply.ToCommandParameter(), null) { }
        public EMVOfflineChipDeclinedSvcResult(Exception ex) : base(Constants.EMVOfflineChipDeclinedSvcResult, null, ex) { }
    }

    public class EMVCompletionTagsSvcResult : SvcResult
    {
        /// <summary>
        /// Completion is the one EMV result built from ProcessTransactionCompletionReply.
        /// </summary>
        public EMVCompletionTagsSvcResult(TaldeTo.Transact.ProcessTransactionCompletionReply reply) : base(Constants.EMVCompletionTagsSvcResult, reply.ToCommandParameter(), null) { }
        public EMVCompletionTagsSvcResult(Exception ex) : base(Constants.EMVCompletionTagsSvcResult, null, ex) { }
    }

    public class SignatureUploadSvcResult : SvcResult
    {
        /// <summary>
        /// This reply comes from the Images service rather than Transact.
        /// </summary>
        public SignatureUploadSvcResult(TaldeTo.Images.UploadSignatureReply reply) : base(Constants.SignatureUploadSvcResult, reply.ToCommandParameter(), null) { }
        public SignatureUploadSvcResult(Exception ex) : base(Constants.SignatureUploadSvcResult, null, ex) { }
    }
}
