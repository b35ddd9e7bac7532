/*
 * Runs single remote service calls and turns their outcome into commands for a CommandManager.
 * Each method takes a seven-element object array: debug flag, transaction URL, stats URL,
 * preconfigured-proxy flag, proxy, command manager and the operation's request. It copies the
 * first five into a new client, calls one service operation, and wraps either the reply or the
 * caught exception in an operation-specific result command. That command is enqueued in a finally
 * block, so a failed call still reaches the manager as a result rather than as a thrown error. The
 * (Object state) signature matches the WaitCallback delegate.
 */
using System;

using RaldaRio;
using RaldaRio.Commands;

using NorlaZa;

using TaldeTo;

namespace TalroRia.Posting
{
    internal static class Post
    {
        /// <summary>
        /// Timeout argument for the transaction, completion and signature calls. The surcharge and
        /// health card calls pass a literal 600 instead, so changing this value does not affect
        /// them.
        /// </summary>
        public const int CALL_TIMEOUT = 90;

        /// <summary>
        /// Element 6 of the state array must be a Transact.GetSurchargeRequest. The result command
        /// is a GetSurchargeSvcResult built from either the reply or the exception.
        /// </summary>
        internal static void GetSurchargeRequest(Object state)
        {
            // The unpacking happens outside the try block. A short array, a wrong element type, or
            // a null where a bool is expected throws here, and nothing is enqueued.
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Transact.GetSurchargeRequest GSreq = (Transact.GetSurchargeRequest)((Object[])state)[6];

            // Request stays null only if both result constructors throw. The finally block would
            // then enqueue null while the exception propagates to the worker.
            Command Request = null;
            try
            {
                // Each call builds its own client, so the settings below go onto an instance that
                // no other invocation touches. Only the proxy object passed in may be shared.
                Transact tcp = new Transact();

                    tcp.debug = debug;
                    tcp.transURL = transURL;
                    tcp.statsURL = statsURL;
                    tcp.UsePreconfigProxy = UsePreconfigProxy;
                    tcp.Proxy = Proxy;

                // This call passes 600 rather than CALL_TIMEOUT, giving surcharge lookups a
                // different limit from the transaction calls.
                Transact.GetSurchargeReply GSrsp = tcp.GetSurcharge(GSreq, 600);
                Request = new GetSurchargeSvcResult(GSrsp);
            }
            catch (Exception ex)
            {
                Request = new GetSurchargeSvcResult(ex);
            }
            finally
            {
                // The enqueue runs whether the call returned or threw. The manager then tells
                // success from failure by what the result command holds, not by catching anything.
                // A null manager in element 5 throws here.
                cm.EnqueueRequest(Request);
            }
        }

        /// <summary>
        /// Element 6 must be a Transact.GetHealthCardRequest. Like the surcharge call, it uses a
        /// literal timeout of 600.
        /// </summary>
        internal static void IsHealthCardRequest(Object state)
        {
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Transact.GetHealthCardRequest GHCreq = (Transact.GetHealthCardRequest)((Object[])state)[6];

            Command Request = null;
            try
            {
                Transact tcp = new Transact();

                tcp.debug = debug;
                tcp.transURL = transURL;
                tcp.statsURL = statsURL;
                tcp.UsePreconfigProxy = UsePreconfigProxy;
                tcp.Proxy = Proxy;

                Transact.GetHealthCardReply GHCrsp = tcp.GetHealthCard(GHCreq, 600);
                Request = new IsHealthCardSvcResult(GHCrsp);
            }
            catch (Exception ex)
            {
                Request = new IsHealthCardSvcResult(ex);
            }
            finally
            {
                cm.EnqueueRequest(Request);
            }
        }

        /// <summary>
        /// Sends a Transact.ProcessTransactionRequest through ProcessTransaction with CALL_TIMEOUT.
        /// The EMV authorization, reversal and offline-declined methods make the same call, and
        /// they differ from this one only in which result type wraps the reply.
        /// </summary>
        internal static void MSRAuthorizationRequest(Object state)
        {
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Transact.ProcessTransactionRequest PTreq = (Transact.ProcessTransactionRequest)((Object[])state)[6];

            Command Request = null;
            try
            {
                Transact tcp = new Transact();

                    tcp.debug = debug;
                    tcp.transURL = transURL;
                    tcp.statsURL = statsURL;
                    tcp.UsePreconfigProxy = UsePreconfigProxy;
                    tcp.Proxy = Proxy;

                // A reply is wrapped as returned. Any exception, such as a timeout or a transport
                // failure, skips to the catch and becomes an exception-carrying
                // MSRAuthorizationSvcResult.
                Transact.ProcessTransactionReply PTrsp = tcp.ProcessTransaction(PTreq, CALL_TIMEOUT);
                Request = new MSRAuthorizationSvcResult(PTrsp);
            }
            catch (Exception ex)
            {
                Request = new MSRAuthorizationSvcResult(ex);
            }
            finally
            {
                cm.EnqueueRequest(Request);
            }
        }


        /// <summary>
        /// Same call as the MSR path, but the outcome is reported as an EMVAuthorizationSvcResult.
        /// The command manager can therefore route chip authorizations separately.
        /// </summary>
        internal static void EMVAuthorizationRequest(Object state)
        {
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Transact.ProcessTransactionRequest PTreq = (Transact.ProcessTransactionRequest)((Object[])state)[6];

            Command Request = null;
            try
            {
                Transact tcp = new Transact();

                tcp.debug = debug;
                tcp.transURL = transURL;
                tcp.statsURL = statsURL;
                tcp.UsePreconfigProxy = UsePreconfigProxy;
                tcp.Proxy = Proxy;
                Transact.ProcessTransactionReply PTrsp = tcp.ProcessTransaction(PTreq, CALL_TIMEOUT);

                EMVAuthorizationSvcResult SvcResult = new EMVAuthorizationSvcResult(PTrsp);
                Request = SvcResult;
            }
            catch (Exception ex)
            {
                Request = new EMVAuthorizationSvcResult(ex);
            }
            finally
            {
                cm.EnqueueRequest(Request);
            }
        }

        /// <summary>
        /// This method alone accepts a null command manager. With element 5 null, the transaction
        /// is still sent, but no result command is built or enqueued, so the reply or exception is
        /// dropped.
        /// </summary>
        internal static void EMVReverseAuthorizationRequest(Object state)
        {
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Transact.ProcessTransactionRequest PTreq = (Transact.ProcessTransactionRequest)((Object[])state)[6];

            Transact.ProcessTransactionReply PTrsp = null;
            Command Request = null;
            try
            {
                Transact tcp = new Transact();

                tcp.debug = debug;
                tcp.transURL = transURL;
                tcp.statsURL = statsURL;
                tcp.UsePreconfigProxy = UsePreconfigProxy;
                tcp.Proxy = Proxy;
                Request = null;

                 PTrsp = tcp.ProcessTransaction(PTreq, CALL_TIMEOUT);
                // The result is only built when a manager exists to receive it. With cm null,
                // Request stays null.
                if (cm != null) Request = new EMVReverseAuthorizationSvcResult(PTrsp);
            }
            catch (Exception ex)
            {
                // When cm is null, the caught exception is swallowed without being recorded
                // anywhere.
                if (cm != null) Request = new EMVReverseAuthorizationSvcResult(ex);
            }
            finally
            {
                // The guard prevents a NullReferenceException in finally when no manager was
                // supplied.
                if (cm != null) cm.EnqueueRequest(Request);
            }
        }

        /// <summary>
        /// Reports a chip-declined-offline transaction to the host through the same
        /// ProcessTransaction call. The outcome is wrapped as an EMVOfflineChipDeclinedSvcResult.
        /// </summary>
        internal static void EMVOfflineChipDeclinedRequest(Object state)
        {
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Transact.ProcessTransactionRequest PTreq = (Transact.ProcessTransactionRequest)((Object[])state)[6];

            Command Request = null;
            try
            {
                Transact tcp = new Transact();

                tcp.debug = debug;
                tcp.transURL = transURL;
                tcp.statsURL = statsURL;
                tcp.UsePreconfigProxy = UsePreconfigProxy;
                tcp.Proxy = Proxy;

                // The reply goes straight into the constructor. If ProcessTransaction throws, no
                // result object is created here, and the catch supplies one instead.
                EMVOfflineChipDeclinedSvcResult OCDsvcresult = new EMVOfflineChipDeclinedSvcResult(tcp.ProcessTransaction(PTreq, CALL_TIMEOUT));
                Request= OCDsvcresult;

            }
            catch (Exception ex)
            {
                Request = new EMVOfflineChipDeclinedSvcResult(ex);
            }
            finally
            {
                cm.EnqueueRequest(Request);
            }
        }

        /// <summary>
        /// Element 6 must be a Transact.ProcessTransactionCompletionRequest rather than a
        /// ProcessTransactionRequest. A wrong type fails the cast before any call is made.
        /// </summary>
        internal static void EMVCompletionTagsRequest(Object state)
        {
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Transact.ProcessTransactionCompletionRequest PTCreq = (Transact.ProcessTransactionCompletionRequest)((Object[])state)[6];

            Command Request = null;
            try
            {
                Transact tcp = new Transact();

                    tcp.debug = debug;
                    tcp.transURL = transURL;
                    tcp.statsURL = statsURL;
                    tcp.UsePreconfigProxy = UsePreconfigProxy;
                    tcp.Proxy = Proxy;
                    
                    EMVCompletionTagsSvcResult SvcResult;
                    // ProcessTransactionCompletion is the only completion-specific service call in
                    // this class. Its reply type is whatever EMVCompletionTagsSvcResult accepts.
                    SvcResult = new EMVCompletionTagsSvcResult(tcp.ProcessTransactionCompletion(PTCreq, CALL_TIMEOUT));
                    Request = SvcResult;
            }
            catch (Exception ex)
            {
                Request = new EMVCompletionTagsSvcResult(ex);
            }
            finally
            {
                cm.EnqueueRequest(Request);
            }
        }

        /// <summary>
        /// Uses an Images client instead of Transact, configured with the same five settings.
        /// Element 6 must be an Images.UploadSignatureRequest.
        /// </summary>
        internal static void SignatureUploadRequest(Object state)
        {
            bool debug = (bool)((Object[])state)[0];
            string transURL = (string)((Object[])state)[1];
            string statsURL = (string)((Object[])state)[2];
            bool UsePreconfigProxy = (bool)((Object[])state)[3];
            System.Net.IWebProxy Proxy = (System.Net.IWebProxy)((Object[])state)[4];
            CommandManager cm = (CommandManager)((Object[])state)[5];
            Images.UploadSignatureRequest USreq = (Images.UploadSignatureRequest)((Object[])state)[6];

            Command Request = null;
            try
            {
                Images img = new Images();

                img.debug = debug;
                img.transURL = transURL;
                img.statsURL = statsURL;
                img.UsePreconfigProxy = UsePreconfigProxy;
                img.Proxy = Proxy;

                SignatureUploadSvcResult SvcResult;
                // The upload uses CALL_TIMEOUT like the transaction calls. A failure is wrapped as
                // a SignatureUploadSvcResult carrying the exception.
                SvcResult = new SignatureUploadSvcResult(img.UploadSignature(USreq, CALL_TIMEOUT));
                Request = SvcResult;
            }
            catch (Exception ex)
            {
                Request = new SignatureUploadSvcResult(ex);
            }
            finally
            {
                cm.EnqueueRequest(Request);
            }
        }
    }
}
