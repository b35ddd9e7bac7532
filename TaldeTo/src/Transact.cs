/*
 * Sends requests to a remote gateway over HTTP and maps each reply into a typed object. Each
 * public method follows the same steps: serialize a nested request class, join transURL to a fixed
 * path, post the text, then fill a nested reply class from the transport result and the returned
 * body. URLs, proxy and debug settings are not stored on Transact. They live on a TaldeTo parent
 * that is created on first use, so several Transact objects built on one parent share them. Every
 * endpoint has a blocking form and a Task-based form, and the two differ only in calling HttpPost
 * or HttpPostAsync. Request classes build form parameters with the statically imported Utility
 * helpers, reply classes read tagged values with XMLExtract, and a static list of TransactionLog
 * records is exposed process-wide.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading.Tasks;
using static TaldeTo.Utility;

namespace TaldeTo
{
    public class Transact
    {
        /// <summary>
        /// Holds the shared settings and may be null. The first read or write of any settings
        /// property below then stores a new default TaldeTo here and keeps using it, so later
        /// accesses reach the same object.
        /// </summary>
        public TaldeTo Parent;
        /// <summary>
        /// Each settings property creates a default TaldeTo when Parent is null, then reads or
        /// writes through it. The values live on Parent, so Transact instances built on the same
        /// parent share URLs, proxy and debug settings.
        /// </summary>
        public string transURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.transURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.transURL = value; } }
        public string statsURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.statsURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.statsURL = value; } }
        /// <summary>
        /// Proxy and UsePreconfigProxy are only passed through to the HTTP helper on each post.
        /// Nothing in this class inspects or combines them.
        /// </summary>
        public IWebProxy Proxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.Proxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.Proxy = value; } }
        public bool UsePreconfigProxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.UsePreconfigProxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.UsePreconfigProxy = value; } }
        /// <summary>
        /// When true, every endpoint method also copies the raw sent and received text onto its
        /// reply. Replies are parsed from the received text whether this is on or off.
        /// </summary>
        public bool debug { get { if (Parent == null) Parent = new TaldeTo(); return Parent.debug; } set { if (Parent == null) Parent = new TaldeTo(); Parent.debug = value; } }

        /// <summary>
        /// Relative endpoint paths. Each method joins one to transURL by plain string concatenation
        /// with no separator handling, so a transURL ending in a slash gives a doubled slash. The
        /// paths are internal, non-readonly instance fields, so code in the same assembly can
        /// retarget a single endpoint on one Transact without affecting others.
        /// </summary>
        internal string ProcessTransactionBaseUrl = "/wswebservices/transact.asmx/ProcessTransaction";
        internal string CloseBatchBaseUrl = "/wswebservices/transact.asmx/CloseBatch";
        /// <summary>
        /// The completion and card-level services sit under a different path prefix than
        /// ProcessTransaction and CloseBatch. They are .asp pages rather than methods of the .asmx
        /// service.
        /// </summary>
        internal string ProcessTransactionCompletionBaseUrl = "/soft/ProcessTransactionCompletion.asp";
        internal string GetSurchargeBaseUrl = "/soft/getsurcharge.asp";
        internal string GetConvenienceFeeBaseUrl = "/soft/getconveniencefee.asp";
        internal string GetBINCountBaseUrl = "/soft/getbincount.asp";
        internal string GetHealthCardBaseUrl = "/soft/gethealthcard.asp";

        /// <summary>
        /// Parent stays null until a settings property is first touched, which then creates a
        /// default TaldeTo.
        /// </summary>
        public Transact()
        {
        }

        /// <summary>
        /// Assigning debug through its property creates the default TaldeTo at once.
        /// </summary>
        public Transact(bool Debug)
        {
            debug = Debug;
        }

        public Transact(string transurl, string statsurl)
        {
            // Both URLs are written through to a newly created default TaldeTo, not kept on this
            // object.
            transURL = transurl;
            statsURL = statsurl;
        }

        /// <summary>
        /// All three writes land on one TaldeTo: the first write creates it and the next two find
        /// Parent already set and reuse it.
        /// </summary>
        public Transact(string transurl, string statsurl, bool Debug)
        {
            transURL = transurl;
            statsURL = statsurl;
            debug = Debug;
        }
        /// <summary>
        /// A null parent is accepted; the first settings access then replaces it with a default
        /// TaldeTo.
        /// </summary>
        public Transact(TaldeTo parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Posts one transaction and always returns a non-null reply. Before looking at the body it
        /// copies the transport outcome, including postfailed and postexception, so a caller can
        /// tell a failed post apart from a gateway answer. Its default timeout is 90, lower than
        /// the 600 used by every other endpoint here.
        /// </summary>
        public ProcessTransactionReply ProcessTransaction(ProcessTransactionRequest request, int timeout = 90)
        {
            ProcessTransactionReply reply = new ProcessTransactionReply();
            // Reading transURL creates the default TaldeTo if Parent is still null. A Transact
            // made with the parameterless constructor therefore posts to whatever transURL that
            // default carries.
            string url = transURL + ProcessTransactionBaseUrl;
            string data = request.Serialize();
            // A timeout of 0 is replaced by 60 rather than passed on, and any other value,
            // including a negative one, goes to the helper unchanged. For example,
            // ProcessTransaction(req, 0) posts with 60 and ProcessTransaction(req) posts with 90.
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, data, timeout, Proxy, UsePreconfigProxy);
            // The raw text is kept only in debug mode. The sent text is the serialized request, so
            // it holds the username, password and any card fields that were set.
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.response = postreply.response;
            reply.responsecode = postreply.responsecode;
            reply.description = postreply.description;
            reply.responseurl = postreply.responseurl;
            reply.postfailed = postreply.postfailed;
            reply.postexception = postreply.postexception;

            // When the transport response, trimmed and upper-cased, is ERROR and the body has no
            // gateid value, the reply is marked approved = "E" and the body is not parsed. An
            // ERROR body that does carry a gateid is parsed like any other, so approved then comes
            // from the body. Example: a response of " error " trims and upper-cases to ERROR and
            // takes this branch.
            if (postreply.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(postreply.recvdata, "gateid") == "")
            {
                reply.approved = "E";
            }
            else
            {
                // The request is passed in because DeSerialize copies gratuity and cashback from
                // it onto the reply as tip and cashback.
                reply.DeSerialize(postreply.recvdata, request);
            }
            return reply;
        }

        /// <summary>
        /// Async twin of ProcessTransaction with identical mapping. Everything before the await,
        /// including serialization and the settings reads that may create the parent, runs
        /// synchronously on the caller's thread.
        /// </summary>
        public async Task<ProcessTransactionReply> ProcessTransactionAsync(ProcessTransactionRequest request, int timeout = 90)
        {
            ProcessTransactionReply reply = new ProcessTransactionReply();
            string url = transURL + ProcessTransactionBaseUrl;
            string data = request.Serialize();
            // Uses the same 0-to-60 rule as the blocking version. The two methods are parallel
            // copies, so a change to one needs the same change in the other.
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = await Utility.HttpPostAsync(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.response = postreply.response;
            reply.responsecode = postreply.responsecode;
            reply.description = postreply.description;
            reply.responseurl = postreply.responseurl;
            reply.postfailed = postreply.postfailed;
            reply.postexception = postreply.postexception;

            // Uses the same ERROR-without-gateid rule as the blocking version, producing approved
            // = "E" without parsing.
            if (postreply.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(postreply.recvdata, "gateid") == "")
            {
                reply.approved = "E";
            }
            else
            {
                reply.DeSerialize(postreply.recvdata, request);
            }
            return reply;
        }

        /// <summary>
        /// Closes a batch and uses a longer default timeout of 600. Unlike ProcessTransaction, the
        /// transport outcome is copied only when the post did not succeed, and postfailed and
        /// postexception are not carried over because CloseBatchReply has no such fields.
        /// </summary>
        public CloseBatchReply CloseBatch(CloseBatchRequest request, int timeout = 600)
        {
            CloseBatchReply reply = new CloseBatchReply();
            string url = transURL + CloseBatchBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            // The SUCCESS check is trimmed and case-insensitive. On any other response only the
            // four outcome strings are copied and the body is ignored, so datablock stays empty.
            // On success these strings are not copied from the transport: DeSerialize fills them
            // from the body's own tags, so they then describe the gateway's answer rather than the
            // HTTP exchange.
            if (postreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = postreply.response;
                reply.responsecode = postreply.responsecode;
                reply.description = postreply.description;
                reply.responseurl = postreply.responseurl;
                return reply;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of CloseBatch with the same SUCCESS branch, the same copied fields and the
        /// same 0-to-60 timeout rule.
        /// </summary>
        public async Task<CloseBatchReply> CloseBatchAsync(CloseBatchRequest request, int timeout = 600)
        {
            CloseBatchReply reply = new CloseBatchReply();
            string url = transURL + CloseBatchBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = await Utility.HttpPostAsync(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            if (postreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = postreply.response;
                reply.responsecode = postreply.responsecode;
                reply.description = postreply.description;
                reply.responseurl = postreply.responseurl;
                return reply;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }
        /// <summary>
        /// Follows the CloseBatch pattern: on a non-SUCCESS transport response the four outcome
        /// strings are copied and returned, and on success they are read from the body. The reply
        /// type has no constructor that calls Clear. Any string field not assigned on the path
        /// taken therefore keeps the language default, null, rather than empty.
        /// </summary>
        public ProcessTransactionCompletionReply ProcessTransactionCompletion(ProcessTransactionCompletionRequest request, int timeout = 600)
        {
            ProcessTransactionCompletionReply reply = new ProcessTransactionCompletionReply();
            string url = transURL + ProcessTransactionCompletionBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            // The same trimmed, case-insensitive SUCCESS test as CloseBatch decides whether the
            // body is parsed at all.
            if (postreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = postreply.response;
                reply.responsecode = postreply.responsecode;
                reply.description = postreply.description;
                reply.responseurl = postreply.responseurl;
                return reply;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of ProcessTransactionCompletion with the same SUCCESS branch and field
        /// mapping.
        /// </summary>
        public async Task<ProcessTransactionCompletionReply> ProcessTransactionCompletionAsync(ProcessTransactionCompletionRequest request, int timeout = 600)
        {
            ProcessTransactionCompletionReply reply = new ProcessTransactionCompletionReply();
            string url = transURL + ProcessTransactionCompletionBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = await Utility.HttpPostAsync(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            if (postreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = postreply.response;
                reply.responsecode = postreply.responsecode;
                reply.description = postreply.description;
                reply.responseurl = postreply.responseurl;
                return reply;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }
        /// <summary>
        /// Card-level surcharge lookup. Unlike the methods above, it never inspects the transport
        /// response and always parses the body. The reply's response, responsecode, description and
        /// responseurl therefore come only from tags in the received text, and the transport's own
        /// status and error detail are not carried onto the reply.
        /// </summary>
        public GetSurchargeReply GetSurcharge(GetSurchargeRequest request, int timeout = 600)
        {
            GetSurchargeReply reply = new GetSurchargeReply();
            string url = transURL + GetSurchargeBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            // Parsing reads postreply.recvdata even when debug is off. Debug only decides whether
            // the raw text is also kept on the reply.
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of GetSurcharge. It likewise parses the body without checking the transport
        /// response.
        /// </summary>
        public async Task<GetSurchargeReply> GetSurchargeAsync(GetSurchargeRequest request, int timeout = 600)
        {
            GetSurchargeReply reply = new GetSurchargeReply();
            string url = transURL + GetSurchargeBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = await Utility.HttpPostAsync(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Convenience-fee lookup built the same way as GetSurcharge. The body is always parsed,
        /// and the outcome strings come only from its tags.
        /// </summary>
        public GetConvenienceFeeReply GetConvenienceFee(GetConvenienceFeeRequest request, int timeout = 600)
        {
            GetConvenienceFeeReply reply = new GetConvenienceFeeReply();
            string url = transURL + GetConvenienceFeeBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of GetConvenienceFee with the same always-parse behaviour.
        /// </summary>
        public async Task<GetConvenienceFeeReply> GetConvenienceFeeAsync(GetConvenienceFeeRequest request, int timeout = 600)
        {
            GetConvenienceFeeReply reply = new GetConvenienceFeeReply();
            string url = transURL + GetConvenienceFeeBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = await Utility.HttpPostAsync(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }
        /// <summary>
        /// Card-count lookup built like the other card-level calls. Counts are read from the body,
        /// with the transport response never checked.
        /// </summary>
        public GetBINCountReply GetBINCount(GetBINCountRequest request, int timeout = 600)
        {
            GetBINCountReply reply = new GetBINCountReply();
            string url = transURL + GetBINCountBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of GetBINCount with the same mapping.
        /// </summary>
        public async Task<GetBINCountReply> GetBINCountAsync(GetBINCountRequest request, int timeout = 600)
        {
            GetBINCountReply reply = new GetBINCountReply();
            string url = transURL + GetBINCountBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = await Utility.HttpPostAsync(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Health-card lookup built like the other card-level calls. The HealthCard flag and counts
        /// come from the body, with the transport response never checked.
        /// </summary>
        public GetHealthCardReply GetHealthCard(GetHealthCardRequest request, int timeout = 600)
        {
            GetHealthCardReply reply = new GetHealthCardReply();
            string url = transURL + GetHealthCardBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = Utility.HttpPost(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of GetHealthCard with the same mapping.
        /// </summary>
        public async Task<GetHealthCardReply> GetHealthCardAsync(GetHealthCardRequest request, int timeout = 600)
        {
            GetHealthCardReply reply = new GetHealthCardReply();
            string url = transURL + GetHealthCardBaseUrl;
            string data = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply postreply = await Utility.HttpPostAsync(url, data, timeout, Proxy, UsePreconfigProxy);
            if (debug)
            {
                reply.senddata = postreply.senddata;
                reply.recvdata = postreply.recvdata;
            }
            reply.DeSerialize(postreply.recvdata);
            return reply;
        }

        /// <summary>
        /// A single list shared by every Transact instance in the process. The property returns the
        /// list itself rather than a copy, so callers can add, read or clear entries directly. The
        /// backing field is readonly only as a reference; its contents stay mutable.
        /// </summary>
        public static List<TransactionLog> TransactionLogs => _transactionLogs;
        private static readonly List<TransactionLog> _transactionLogs = new List<TransactionLog>();

        #region subclasses

        #region ProcessTransaction

        /// <summary>
        /// Carries every field a ProcessTransaction post can send, in two formats. Serialize builds
        /// the URL-encoded form body for the gateway. ToXML and FromXML give a flat XML copy of the
        /// whole object keyed by property names, for storing and restoring a request. Both
        /// constructors create industry_specifics before calling Clear, because Clear empties that
        /// dictionary and would fail on null.
        /// </summary>
        public class ProcessTransactionRequest
        {
            // fields that are optional will have "" as default and will be omitted fromthe post if nerver changed
            // optional fields that are normally No (e.g. debtindicator) will made explicit "No" at serialization time
            // optional fields that are normally Yes (e.g. send_parmsent) will be made explicit "Yes" at srialization time
            // just set these "Yes" and "No" publics to Yes or No
            public string username { get; set; }
            public string password { get; set; }
            /// <summary>
            /// The three ids are ints, so unlike the string fields they never hold empty. Serialize
            /// and ToXML both write them through ToString, so an unset id appears as "0".
            /// </summary>
            public int clientid { get; set; }
            public int siteid { get; set; }
            public int priceid { get; set; }
            public string key { get; set; }
            public string product { get; set; }
            public string version { get; set; }
            public string postype { get; set; }
            public string kiosk { get; set; }
            public string readerpresent { get; set; }
            public string pinpadpresent { get; set; }
            public string contactlessreader { get; set; }
            public string chipreaderpresent { get; set; }
            public string encryption_device { get; set; }
            public string encryption_type { get; set; }
            public string encryption_key { get; set; }
            public string deviceid { get; set; }
            public string devicemake { get; set; }
            public string devicemodel { get; set; }
            public string deviceserialno { get; set; }
            public string firstname { get; set; }
            public string lastname { get; set; }
            public string address { get; set; }
            public string city { get; set; }
            public string state { get; set; }
            public string zip { get; set; }
            public string country { get; set; }
            public string phone { get; set; }
            public string email { get; set; }
            public string birthdate { get; set; }
            public string driverlic { get; set; }
            public string ssn { get; set; }
            public string customerid { get; set; }
            /// <summary>
            /// Also an int. This request writes 0 as "0", whereas GetSurchargeRequest turns a 0
            /// gateid into empty before passing it on.
            /// </summary>
            public int gateid { get; set; }
            public string usepooled { get; set; }
            public string processor_token { get; set; }
            public string temporary_token { get; set; }
            public string cardtype { get; set; }
            public string corporatecard { get; set; }
            public string trackdata { get; set; }
            public string cardnumber { get; set; }
            public string expmonth { get; set; }
            public string expyear { get; set; }
            public string cvv2 { get; set; }
            public string pinblockdata { get; set; }
            public string pinblock { get; set; }
            public string ksn { get; set; }
            public string checks { get; set; }
            public string micrreader { get; set; }
            public string accttype { get; set; }
            public string checktype { get; set; }
            public string routeno { get; set; }
            public string accountno { get; set; }
            public string checkno { get; set; }
            public string micr { get; set; }
            public string serialno { get; set; }
            public string statecode { get; set; }
            public string achcode { get; set; }
            public string transtype { get; set; }
            public string amount { get; set; }
            public string clienttransref { get; set; }
            public string po { get; set; }
            public string salestax { get; set; }
            public string salestaxtype { get; set; }
            public string authcode { get; set; }
            public string cashback { get; set; }
            public string surcharge { get; set; }
            public string conveniencefee { get; set; }
            public string gratuity { get; set; }
            public string allow_partial { get; set; }
            public string allow_duplicates { get; set; }
            public string blind_credit { get; set; }
            public string extra_credit { get; set; }
            public string recurring { get; set; }
            public string installmentcount { get; set; }
            public string installmentseqno { get; set; }
            public string billpayment { get; set; }
            public string debtindicator { get; set; }
            public string clientip { get; set; }
            public string clerkname { get; set; }
            public string cardpresent { get; set; }
            public string contactless { get; set; }
            public string deferred_authorization { get; set; }
            public string send_email { get; set; }
            public string send_cc { get; set; }
            public string send_sms { get; set; }
            public string cc_email { get; set; }
            public string emvkernel { get; set; }
            public string emvtags { get; set; }
            public string emvmode { get; set; }
            public string company { get; set; }
            public string comment { get; set; }
            public string dllversion { get; set; }

            /// <summary>
            /// Extra name/value pairs. Serialize appends them as additional tags at the end of the
            /// request XML, using each key directly as the tag name. ToXML stores them as one
            /// pipe-delimited string under a single industry_specifics tag.
            /// </summary>
            public Dictionary<string, string> industry_specifics { get; set; }

            public ProcessTransactionRequest()
            {
                // Must exist before Clear runs, because Clear calls industry_specifics.Clear() on
                // it.
                industry_specifics = new Dictionary<string, string>();
                Clear();
            }

            public ProcessTransactionRequest(string Username, string Password)
            {
                industry_specifics = new Dictionary<string, string>();
                Clear();
                // Credentials are assigned after Clear, so the reset does not wipe them.
                username = Username;
                password = Password;
            }

            /// <summary>
            /// Resets the request: every string to empty, every int to 0, and industry_specifics
            /// emptied. clientip is the exception, since it is filled from GetClientIp. Each Clear
            /// therefore performs a host-name lookup, including the Clear in every constructor and
            /// in every FromXML.
            /// </summary>
            public void Clear()
            {
                // required fields
                username = ""; // required
                password = ""; // required

                // optional fields
                clientid = 0;
                siteid = 0;
                priceid = 0;
                key = "";
                product = "";
                version = "";
                postype = "";
                kiosk = "";
                readerpresent = "";
                pinpadpresent = "";
                contactlessreader = "";
                chipreaderpresent = "";
                encryption_device = "";
                encryption_type = "";
                encryption_key = "";
                deviceid = "";
                firstname = "";
                lastname = "";
                address = "";
                city = "";
                state = "";
                zip = "";
                country = "";
                phone = "";
                email = "";
                birthdate = "";
                driverlic = "";
                ssn = "";
                customerid = "";
                gateid = 0;
                usepooled = "";
                processor_token = "";
                temporary_token = "";
                cardtype = "";
                corporatecard = "";
                trackdata = "";
                cardnumber = "";
                expmonth = "";
                expyear = "";
                cvv2 = "";
                pinblockdata = "";
                pinblock = "";
                ksn = "";
                checks = "";
                micrreader = "";
                accttype = "";
                checktype = "";
                routeno = "";
                accountno = "";
                checkno = "";
                micr = "";
                serialno = "";
                statecode = "";
                achcode = "";
                transtype = "";
                amount = "";
                clienttransref = "";
                po = "";
                salestax = "";
                salestaxtype = "";
                authcode = "";
                cashback = "";
                surcharge = "";
                conveniencefee = "";
                gratuity = "";
                allow_partial = "";
                allow_duplicates = "";
                blind_credit = "";
                extra_credit = "";
                recurring = "";
                installmentcount = "";
                installmentseqno = "";
                billpayment = "";
                debtindicator = "";
                // The only field reset to a computed value rather than a constant. It defaults to
                // an address of this machine, so Serialize sends it unless the caller overwrites
                // or blanks it.
                clientip = GetClientIp();
                clerkname = "";
                cardpresent = "";
                contactless = "";
                send_email = "";
                send_cc = "";
                send_sms = "";
                cc_email = "";
                devicemake = "";
                devicemodel = "";
                deviceserialno = "";
                emvkernel = "";
                emvtags = "";
                emvmode = "";
                dllversion = "";
                deferred_authorization = "";
                company = "";
                comment = "";
                // Empties the existing dictionary rather than replacing it. Any other reference to
                // the same dictionary sees the change.
                industry_specifics.Clear();
            }

            /// <summary>
            /// Resolves this machine's own host name and returns its first IPv4 address, falling
            /// back to its first IPv6 address. It returns empty when there are no addresses, when
            /// neither family is present, or when the lookup throws. Example: a list holding an
            /// IPv6 address followed by an IPv4 address yields the IPv4 one, because IPv4 is
            /// searched first regardless of order.
            /// </summary>
            private static string GetClientIp()
            {
                try
                {
                    var addresses = Dns.GetHostAddresses(Dns.GetHostName());
                    // Exits early on an empty list. Both searches would also find nothing there
                    // and end in "" below.
                    if (addresses.Length == 0) return "";
                    var address = addresses.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork)
                        ?? addresses.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetworkV6);
                    return address?.ToString() ?? "";
                }
                catch
                {
                    // Any failure, such as an unresolvable host name, is swallowed, so building or
                    // clearing a request never throws from here.
                    return "";
                }
            }

            /// <summary>
            /// Writes every property as a child tag named by nameof, empty or not, then wraps them
            /// in a ProcessTransactionRequest element. Tag names here differ from Serialize's wire
            /// names: firstname here but first_name there, version here but ver there. This output
            /// is meant for FromXML, not the gateway. Renaming a property changes its tag and stops
            /// FromXML from reading XML written under the old name.
            /// </summary>
            public string ToXML()
            {
                // all fields are expected to be set by the time we get here

                string data =
                xml(nameof(username), username) +
                xml(nameof(password), password) +
                xml(nameof(clientid), clientid.ToString()) +
                xml(nameof(siteid), siteid.ToString()) +
                xml(nameof(priceid), priceid.ToString()) +
                xml(nameof(key), key) +
                xml(nameof(product), product) +
                xml(nameof(version), version) +
                xml(nameof(postype), postype) +
                xml(nameof(kiosk), kiosk) +
                xml(nameof(readerpresent), readerpresent) +
                xml(nameof(pinpadpresent), pinpadpresent) +
                xml(nameof(contactlessreader), contactlessreader) +
                xml(nameof(chipreaderpresent), chipreaderpresent) +
                xml(nameof(encryption_device), encryption_device) +
                xml(nameof(encryption_type), encryption_type) +
                xml(nameof(encryption_key), encryption_key) +
                xml(nameof(deviceid), deviceid) +
                xml(nameof(firstname), firstname) +
                xml(nameof(lastname), lastname) +
                xml(nameof(address), address) +
                xml(nameof(city), city) +
                xml(nameof(state), state) +
                xml(nameof(zip), zip) +
                xml(nameof(country), country) +
                xml(nameof(phone), phone) +
                xml(nameof(email), email) +
                xml(nameof(birthdate), birthdate) +
                xml(nameof(driverlic), driverlic) +
                xml(nameof(ssn), ssn) +
                xml(nameof(customerid), customerid) +
                xml(nameof(gateid), gateid.ToString()) +
                xml(nameof(usepooled), usepooled) +
                xml(nameof(processor_token), processor_token) +
                xml(nameof(temporary_token), temporary_token) +
                xml(nameof(cardtype), cardtype) +
                xml(nameof(corporatecard), corporatecard) +
                xml(nameof(trackdata), trackdata) +
                xml(nameof(cardnumber), cardnumber) +
                xml(nameof(expmonth), expmonth) +
                xml(nameof(expyear), expyear) +
                xml(nameof(cvv2), cvv2) +
                xml(nameof(pinblockdata), pinblockdata) +
                xml(nameof(pinblock), pinblock) +
                xml(nameof(ksn), ksn) +
                xml(nameof(checks), checks) +
                xml(nameof(micrreader), micrreader) +
                xml(nameof(accttype), accttype) +
                xml(nameof(checktype), checktype) +
                xml(nameof(routeno), routeno) +
                xml(nameof(accountno), accountno) +
                xml(nameof(checkno), checkno) +
                xml(nameof(micr), micr) +
                xml(nameof(serialno), serialno) +
                xml(nameof(statecode), statecode) +
                xml(nameof(achcode), achcode) +
                xml(nameof(transtype), transtype) +
                xml(nameof(amount), amount) +
                xml(nameof(clienttransref), clienttransref) +
                xml(nameof(po), po) +
                xml(nameof(salestax), salestax) +
                xml(nameof(salestaxtype), salestaxtype) +
                xml(nameof(authcode), authcode) +
                xml(nameof(cashback), cashback) +
                xml(nameof(surcharge), surcharge) +
                xml(nameof(conveniencefee), conveniencefee) +
                xml(nameof(gratuity), gratuity) +
                xml(nameof(allow_partial), allow_partial) +
                xml(nameof(allow_duplicates), allow_duplicates) +
                xml(nameof(blind_credit), blind_credit) +
                xml(nameof(extra_credit), extra_credit) +
                xml(nameof(recurring), recurring) +
                xml(nameof(installmentcount), installmentcount) +
                xml(nameof(installmentseqno), installmentseqno) +
                xml(nameof(billpayment), billpayment) +
                xml(nameof(debtindicator), debtindicator) +
                xml(nameof(clientip), clientip) +
                xml(nameof(clerkname), clerkname) +
                xml(nameof(cardpresent), cardpresent) +
                xml(nameof(contactless), contactless) +
                xml(nameof(send_email), send_email) +
                xml(nameof(send_cc), send_cc) +
                xml(nameof(send_sms), send_sms) +
                xml(nameof(cc_email), cc_email) +
                xml(nameof(devicemake), devicemake) +
                xml(nameof(devicemodel), devicemodel) +
                xml(nameof(deviceserialno), deviceserialno) +
                xml(nameof(emvkernel), emvkernel) +
                xml(nameof(emvtags), emvtags) +
                xml(nameof(emvmode), emvmode) +
                xml(nameof(dllversion), dllversion) +
                xml(nameof(company), company) +
                xml(nameof(comment), comment) +
                xml(nameof(deferred_authorization), deferred_authorization) +
                xml("industry_specifics", Dictionary2PipeDelimitedMatchedPairs(industry_specifics));

                // The outer element is added last, around the already concatenated child tags.
                return xml("ProcessTransactionRequest", data);
            }

            /// <summary>
            /// Reverse of ToXML. Clear runs first, but every property is then assigned from the
            /// input, so a missing tag yields whatever XMLExtract or XMLExtractI returns for
            /// absence rather than the cleared value. In particular, clientip is taken from the XML
            /// instead of the local lookup Clear just made.
            /// </summary>
            public void FromXML(string xml)
            {
                Clear();
                username = XMLExtract(xml, nameof(username));
                password = XMLExtract(xml, nameof(password));
                clientid = XMLExtractI(xml, nameof(clientid));
                siteid = XMLExtractI(xml, nameof(siteid));
                priceid = XMLExtractI(xml, nameof(priceid));
                key = XMLExtract(xml, nameof(key));
                product = XMLExtract(xml, nameof(product));
                version = XMLExtract(xml, nameof(version));
                postype = XMLExtract(xml, nameof(postype));
                kiosk = XMLExtract(xml, nameof(kiosk));
                readerpresent = XMLExtract(xml, nameof(readerpresent));
                pinpadpresent = XMLExtract(xml, nameof(pinpadpresent));
                contactlessreader = XMLExtract(xml, nameof(contactlessreader));
                chipreaderpresent = XMLExtract(xml, nameof(chipreaderpresent));
                encryption_device = XMLExtract(xml, nameof(encryption_device));
                encryption_type = XMLExtract(xml, nameof(encryption_type));
                encryption_key = XMLExtract(xml, nameof(encryption_key));
                deviceid = XMLExtract(xml, nameof(deviceid));
                firstname = XMLExtract(xml, nameof(firstname));
                lastname = XMLExtract(xml, nameof(lastname));
                address = XMLExtract(xml, nameof(address));
                city = XMLExtract(xml, nameof(city));
                state = XMLExtract(xml, nameof(state));
                zip = XMLExtract(xml, nameof(zip));
                country = XMLExtract(xml, nameof(country));
                phone = XMLExtract(xml, nameof(phone));
                email = XMLExtract(xml, nameof(email));
                birthdate = XMLExtract(xml, nameof(birthdate));
                driverlic = XMLExtract(xml, nameof(driverlic));
                ssn = XMLExtract(xml, nameof(ssn));
                customerid = XMLExtract(xml, nameof(customerid));
                gateid = XMLExtractI(xml, nameof(gateid));
                usepooled = XMLExtract(xml, nameof(usepooled));
                processor_token = XMLExtract(xml, nameof(processor_token));
                temporary_token = XMLExtract(xml, nameof(temporary_token));
                cardtype = XMLExtract(xml, nameof(cardtype));
                corporatecard = XMLExtract(xml, nameof(corporatecard));
                trackdata = XMLExtract(xml, nameof(trackdata));
                cardnumber = XMLExtract(xml, nameof(cardnumber));
                expmonth = XMLExtract(xml, nameof(expmonth));
                expyear = XMLExtract(xml, nameof(expyear));
                cvv2 = XMLExtract(xml, nameof(cvv2));
                pinblockdata = XMLExtract(xml, nameof(pinblockdata));
                pinblock = XMLExtract(xml, nameof(pinblock));
                ksn = XMLExtract(xml, nameof(ksn));
                checks = XMLExtract(xml, nameof(checks));
                micrreader = XMLExtract(xml, nameof(micrreader));
                accttype = XMLExtract(xml, nameof(accttype));
                checktype = XMLExtract(xml, nameof(checktype));
                routeno = XMLExtract(xml, nameof(routeno));
                accountno = XMLExtract(xml, nameof(accountno));
                checkno = XMLExtract(xml, nameof(checkno));
                micr = XMLExtract(xml, nameof(micr));
                serialno = XMLExtract(xml, nameof(serialno));
                statecode = XMLExtract(xml, nameof(statecode));
                achcode = XMLExtract(xml, nameof(achcode));
                transtype = XMLExtract(xml, nameof(transtype));
                amount = XMLExtract(xml, nameof(amount));
                clienttransref = XMLExtract(xml, nameof(clienttransref));
                po = XMLExtract(xml, nameof(po));
                salestax = XMLExtract(xml, nameof(salestax));
                salestaxtype = XMLExtract(xml, nameof(salestaxtype));
                authcode = XMLExtract(xml, nameof(authcode));
                cashback = XMLExtract(xml, nameof(cashback));
                surcharge = XMLExtract(xml, nameof(surcharge));
                conveniencefee = XMLExtract(xml, nameof(conveniencefee));
                gratuity = XMLExtract(xml, nameof(gratuity));
                allow_partial = XMLExtract(xml, nameof(allow_partial));
                allow_duplicates = XMLExtract(xml, nameof(allow_duplicates));
                blind_credit = XMLExtract(xml, nameof(blind_credit));
                extra_credit = XMLExtract(xml, nameof(extra_credit));
                recurring = XMLExtract(xml, nameof(recurring));
                installmentcount = XMLExtract(xml, nameof(installmentcount));
                installmentseqno = XMLExtract(xml, nameof(installmentseqno));
                billpayment = XMLExtract(xml, nameof(billpayment));
                debtindicator = XMLExtract(xml, nameof(debtindicator));
                clientip = XMLExtract(xml, nameof(clientip));
                clerkname = XMLExtract(xml, nameof(clerkname));
                cardpresent = XMLExtract(xml, nameof(cardpresent));
                contactless = XMLExtract(xml, nameof(contactless));
                send_email = XMLExtract(xml, nameof(send_email));
                send_cc = XMLExtract(xml, nameof(send_cc));
                send_sms = XMLExtract(xml, nameof(send_sms));
                cc_email = XMLExtract(xml, nameof(cc_email));
                devicemake = XMLExtract(xml, nameof(devicemake));
                devicemodel = XMLExtract(xml, nameof(devicemodel));
                deviceserialno = XMLExtract(xml, nameof(deviceserialno));
                emvkernel = XMLExtract(xml, nameof(emvkernel));
                emvtags = XMLExtract(xml, nameof(emvtags));
                emvmode = XMLExtract(xml, nameof(emvmode));
                dllversion = XMLExtract(xml, nameof(dllversion));
                company = XMLExtract(xml, nameof(company));
                comment = XMLExtract(xml, nameof(comment));
                deferred_authorization = XMLExtract(xml, nameof(deferred_authorization));
                var indystring = XMLExtract(xml, nameof(industry_specifics));
                // Assigns a new dictionary built from the pipe-delimited string, unlike Clear,
                // which empties the existing one. A reference to the old dictionary taken before
                // FromXML no longer follows this request.
                industry_specifics = PipeDelimitedMatchedPairs2Dictionary(indystring);
            }

            /// <summary>
            /// Builds the form body for ProcessTransaction from three parameters: username,
            /// password, and XMLData, whose value is a URL-encoded &lt;request&gt; document. Inside
            /// that document each field goes through optionalxml, and null strings are coalesced to
            /// empty first. Some tags are renamed on the wire: version becomes ver, firstname and
            /// lastname become first_name and last_name, and clienttransref becomes
            /// client_transref.
            /// </summary>
            public string Serialize()
            {
                // all fields required for processtransaction are assumed to be set when we arrive here
                string indy = "";
                // The industry_specifics tags are built first but placed after every fixed tag,
                // just before </request>. Their order follows the dictionary's enumeration, and a
                // null value is sent as empty.
                foreach (var key in industry_specifics.Keys)
                {
                    var value = industry_specifics[key];
                    indy += optionalxml(key, value??"");
                }

                // Only username, password and the XMLData string are URL-encoded; the inner tag
                // values are encoded once, as part of the whole XMLData value. Each parameter
                // after the first goes through and(). optionalyesno is applied to kiosk,
                // readerpresent, pinpadpresent, chipreaderpresent, send_email, send_cc and
                // send_sms, but not to contactlessreader, cardpresent or contactless, which pass
                // through as set.
                string data =
                    @required(nameof(username), UrlEncode(username??"")) +
                    and(defaulted(nameof(password), UrlEncode(password??""),"")) +
                    and(required("XMLData", UrlEncode("<request>" +
                    optionalxml(nameof(clientid), clientid.ToString()) +
                    optionalxml(nameof(siteid), siteid.ToString()) +
                    optionalxml(nameof(priceid), priceid.ToString()) +
                    optionalxml("ver", version??"") +
                    optionalxml(nameof(product), product??"") +
                    optionalxml(nameof(key), key??"") +
                    optionalxml(nameof(postype), postype??"") +
                    optionalxml(nameof(kiosk), optionalyesno(kiosk??"")) +
                    optionalxml(nameof(readerpresent), optionalyesno(readerpresent??"")) +
                    optionalxml(nameof(pinpadpresent), optionalyesno(pinpadpresent??"")) +
                    optionalxml(nameof(contactlessreader), contactlessreader??"") +
                    optionalxml(nameof(chipreaderpresent), optionalyesno(chipreaderpresent??"")) +
                    optionalxml(nameof(encryption_device), encryption_device??"") +
                    optionalxml(nameof(encryption_type), encryption_type??"") +
                    optionalxml(nameof(encryption_key), encryption_key??"") +
                    optionalxml(nameof(deviceid), deviceid??"") +
                    optionalxml("first_name", firstname??"") +
                    optionalxml("last_name", lastname??"") +
                    optionalxml(nameof(address), address??"") +
                    optionalxml(nameof(city), city??"") +
                    optionalxml(nameof(state), state??"") +
                    optionalxml(nameof(zip), zip??"") +
                    optionalxml(nameof(country), country??"") +
                    optionalxml(nameof(phone), phone??"") +
                    optionalxml(nameof(email), email??"") +
                    optionalxml(nameof(birthdate), birthdate??"") +
                    optionalxml(nameof(driverlic), driverlic??"") +
                    optionalxml(nameof(ssn), ssn??"") +
                    optionalxml(nameof(customerid), customerid??"") +
                    optionalxml(nameof(gateid), gateid.ToString()) +
                    optionalxml(nameof(usepooled), usepooled??"") +
                    optionalxml(nameof(processor_token), processor_token??"") +
                    optionalxml(nameof(temporary_token), temporary_token??"") +
                    optionalxml(nameof(cardtype), cardtype??"") +
                    optionalxml(nameof(corporatecard), corporatecard??"") +
                    optionalxml(nameof(trackdata), trackdata??"") +
                    optionalxml(nameof(cardnumber), cardnumber??"") +
                    optionalxml(nameof(expmonth), expmonth??"") +
                    optionalxml(nameof(expyear), expyear??"") +
                    optionalxml(nameof(cvv2), cvv2??"") +
                    optionalxml(nameof(pinblockdata), pinblockdata??"") +
                    optionalxml(nameof(pinblock), pinblock??"") +
                    optionalxml(nameof(ksn), ksn??"") +
                    optionalxml(nameof(checks), checks??"") +
                    optionalxml(nameof(micrreader), micrreader??"") +
                    optionalxml(nameof(accttype), accttype??"") +
                    optionalxml(nameof(checktype), checktype??"") +
                    optionalxml(nameof(routeno), routeno??"") +
                    optionalxml(nameof(accountno), accountno??"") +
                    optionalxml(nameof(checkno), checkno??"") +
                    optionalxml(nameof(micr), micr??"") +
                    optionalxml(nameof(serialno), serialno??"") +
                    optionalxml(nameof(statecode), statecode??"") +
                    optionalxml(nameof(achcode), achcode??"") +
                    optionalxml(nameof(transtype), transtype??"") +
                    optionalxml(nameof(amount), amount??"") +
                    optionalxml("client_transref", clienttransref??"") +
                    optionalxml("po", po??"") +
                    optionalxml(nameof(salestax), salestax??"") +
                    optionalxml(nameof(salestaxtype), salestaxtype??"") +
                    optionalxml(nameof(authcode), authcode??"") +
                    optionalxml(nameof(cashback), cashback??"") +
                    optionalxml(nameof(surcharge), surcharge??"") +
                    optionalxml(nameof(conveniencefee), conveniencefee??"") +
                    optionalxml(nameof(gratuity), gratuity??"") +
                    optionalxml(nameof(allow_partial), allow_partial??"") +
                    optionalxml(nameof(allow_duplicates), allow_duplicates??"") +
                    optionalxml(nameof(blind_credit), blind_credit??"") +
                    optionalxml(nameof(extra_credit), extra_credit??"") +
                    optionalxml(nameof(recurring), recurring??"") +
                    optionalxml(nameof(installmentcount), installmentcount??"") +
                    optionalxml(nameof(installmentseqno), installmentseqno??"") +
                    optionalxml(nameof(billpayment), billpayment??"") +
                    optionalxml(nameof(debtindicator), debtindicator??"") +
                    optionalxml(nameof(clientip), clientip??"") +
                    optionalxml(nameof(clerkname), clerkname??"") +
                    optionalxml(nameof(cardpresent), cardpresent??"") +
                    optionalxml(nameof(contactless), contactless??"") +
                    optionalxml(nameof(send_email), optionalyesno(send_email??"")) +
                    optionalxml(nameof(send_cc), optionalyesno(send_cc??"")) +
                    optionalxml(nameof(send_sms), optionalyesno(send_sms??"")) +
                    optionalxml(nameof(cc_email), cc_email??"") +
                    optionalxml(nameof(devicemake), devicemake??"") +
                    optionalxml(nameof(devicemodel), devicemodel??"") +
                    optionalxml(nameof(deviceserialno), deviceserialno??"") +
                    optionalxml(nameof(emvkernel), emvkernel??"") +
                    optionalxml(nameof(emvtags), emvtags??"") +
                    optionalxml(nameof(emvmode), emvmode??"") +
                    optionalxml(nameof(dllversion), dllversion??"") +
                    optionalxml(nameof(company), company??"") +
                    optionalxml(nameof(comment), comment??"") +
                    optionalxml("deferred_authorization",deferred_authorization??"") +
                    indy +
                    "</request>")))
                    ;

                // parameters() receives the joined pieces, and its result is the body the Transact
                // methods hand to the HTTP helper.
                return parameters(data);
            }
        }

        /// <summary>
        /// Result of one ProcessTransaction call. The first four strings plus postfailed and
        /// postexception describe the HTTP exchange and are copied from the transport result. Most
        /// other fields come from body tags through DeSerialize, except tip and cashback, which
        /// echo the request, and approved, which is set directly to E when an ERROR response
        /// carries no gateid.
        /// </summary>
        public class ProcessTransactionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string authcode;
            public string approved;
            public string cvv2reply;
            public string avsreply;
            public string gateid;
            public string bankid;
            public string corporatecardindicator;
            public string invoiceno;
            public string firstname;
            public string lastname;
            public string cardtype;
            public string last4;
            public string expmonth;
            public string expyear;
            public string processor_token;
            public string approvedhsaamt;
            public string approvedamt;
            public string bal;
            public string tip;
            public string cashback;
            public string returncheckservicecharge;
            /// <summary>
            /// These two stay empty unless the owning Transact has debug on at the time of the
            /// call.
            /// </summary>
            public string senddata;
            public string recvdata;
            public string emvreplytags;
            public bool postfailed;
            public string postexception = "";
            /// <summary>
            /// Holds extra values read from an ECCresponse block. Keys are stored in upper case,
            /// and blank values are never added.
            /// </summary>
            public Dictionary<string, string> additionalfields;

            public ProcessTransactionReply()
            {
                // Created before Clear runs, because Clear empties this dictionary.
                additionalfields = new Dictionary<string, string>();
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                authcode = "";
                approved = "";
                cvv2reply = "";
                avsreply = "";
                gateid = "";
                bankid = "";
                corporatecardindicator = "";
                invoiceno = "";
                firstname = "";
                lastname = "";
                cardtype = "";
                last4 = "";
                expmonth = "";
                expyear = "";
                processor_token = "";
                approvedhsaamt = "";
                approvedamt = "";
                bal = "";
                tip = "";
                cashback = "";
                returncheckservicecharge = "";
                senddata = "";
                recvdata = "";
                emvreplytags = "";
                postfailed = false;
                postexception = "";
                additionalfields.Clear();
            }

            /// <summary>
            /// Extracts tag from source and stores it under the tag's upper-case form. Null, empty
            /// or whitespace-only values are skipped, so a blank value never replaces an existing
            /// entry. A later non-blank value for the same tag replaces the earlier one. Example:
            /// tag "message1" with value "OK" stores MESSAGE1 = OK.
            /// </summary>
            public void AddAdditionalField(string source, string tag)
            {
                var value = XMLExtract(source, tag);
                if (string.IsNullOrWhiteSpace(value)) return;
                if (!additionalfields.ContainsKey(tag.ToUpper()))
                {
                    additionalfields.Add(tag.ToUpper(), value);
                }
                else
                {
                    additionalfields[tag.ToUpper()] = value;
                }
            }

            /// <summary>
            /// Lookups are upper-cased the same way, so case does not matter:
            /// GetAdditionalField("ReferenceNumber") finds an entry added as "referencenumber". A
            /// missing key returns empty instead of throwing.
            /// </summary>
            public string GetAdditionalField(string tag)
            {
                if (!additionalfields.ContainsKey(tag.ToUpper()))
                {
                    return "";
                }
                return additionalfields[tag.ToUpper()];
            }

            /// <summary>
            /// Fills the body-derived fields and leaves response, responsecode, description,
            /// responseurl and the post status as the caller set them. It does not clear first, so
            /// entries already in additionalfields survive. ProcessTransaction always passes a
            /// freshly constructed reply.
            /// </summary>
            internal void DeSerialize(string xml, ProcessTransactionRequest request)
            {
                authcode = XMLExtract(xml, "authcode");
                approved = XMLExtract(xml, "approved");
                cvv2reply = XMLExtract(xml, "cvv2reply");
                avsreply = XMLExtract(xml, "avsreply");
                gateid = XMLExtract(xml, "gateid");
                bankid = XMLExtract(xml, "bankid");
                corporatecardindicator = XMLExtract(xml, "corporatecardindicator");
                invoiceno = XMLExtract(xml, "invoiceno");
                firstname = XMLExtract(xml, "firstname");
                lastname = XMLExtract(xml, "lastname");
                cardtype = XMLExtract(xml, "cardtype");
                last4 = XMLExtract(xml, "last4");
                expmonth = XMLExtract(xml, "expmonth");
                expyear = XMLExtract(xml, "expyear");
                processor_token = XMLExtract(xml, "processor_token");
                approvedhsaamt = XMLExtract(xml, "approvedhsaamt");
                approvedamt = XMLExtract(xml, "approvedamt");
                bal = XMLExtract(xml, "bal");
                // bal wins whenever it has a non-blank value. balance is read only when bal is
                // null, empty or whitespace.
                if (string.IsNullOrWhiteSpace(bal)) bal = XMLExtract(xml, "balance"); // either one might be sent (support may recommend one or the other but tends toward the abbrev
                emvreplytags = XMLExtract(xml, "emvreplytags");
                returncheckservicecharge = XMLExtract(xml, "returncheckservicecharge");
                // tip and cashback are the request's own gratuity and cashback strings, not values
                // read from the gateway's reply.
                tip = request.gratuity;
                cashback = request.cashback;


                // An ECCresponse block, when present and non-blank, is parsed as its own fragment,
                // and each listed tag is stored only if it has a non-blank value. responsecode and
                // returncheckservicecharge also exist at the top level; the copies read here live
                // only in additionalfields, under RESPONSECODE and RETURNCHECKSERVICECHARGE.
                var eccresponse = XMLExtract(xml,"ECCresponse");
                if (!string.IsNullOrWhiteSpace(eccresponse))
                {
                    AddAdditionalField(eccresponse, "financialinstitution");
                    AddAdditionalField(eccresponse, "referencenumber");
                    AddAdditionalField(eccresponse, "addlreceiptinfo");
                    AddAdditionalField(eccresponse, "transactiondatetime");
                    AddAdditionalField(eccresponse, "lanenumber");
                    AddAdditionalField(eccresponse, "message1");
                    AddAdditionalField(eccresponse, "message2");
                    AddAdditionalField(eccresponse, "message3");
                    AddAdditionalField(eccresponse, "printreceipt");
                    AddAdditionalField(eccresponse, "returncheckservicecharge");
                    AddAdditionalField(eccresponse, "authorizationcode");
                    AddAdditionalField(eccresponse, "responsecode");
                    AddAdditionalField(eccresponse, "thirdpartyref");
                }
            }
        }

        #endregion

        #region CloseBatch

        /// <summary>
        /// Form body for CloseBatch. Unlike the other requests, it uses public fields rather than
        /// properties. username and siteid go through required, and password and batchnumber go
        /// through defaulted with empty as the default.
        /// </summary>
        public class CloseBatchRequest
        {
            public string username;
            public string password;
            public int siteid;
            public string batchnumber;
            public CloseBatchRequest()
            {
                Clear();
            }

            public CloseBatchRequest(string Username, string Password, int SiteId, string BatchNumber)
            {
                Clear();
                username = Username;
                password = Password;
                siteid = SiteId;
                batchnumber = BatchNumber;
            }

            public void Clear()
            {
                username = "";
                password = "";
                siteid = 0;
                batchnumber = "";
            }

            /// <summary>
            /// Every value is URL-encoded before it is wrapped, and siteid is sent as its decimal
            /// text. Unlike ProcessTransactionRequest.Serialize, there is no null-to-empty step
            /// here; Clear leaves the strings empty.
            /// </summary>
            public string Serialize()
            {
                return parameters(
                    required(nameof(username),UrlEncode(username)) +
                    and(defaulted(nameof(password),UrlEncode(password),"")) +
                    and(required(nameof(siteid),UrlEncode(siteid.ToString()))) +
                    and(defaulted(nameof(batchnumber),UrlEncode(batchnumber), ""))); 
            }

        }

        /// <summary>
        /// On the success path, all four outcome strings and datablock come from body tags. On the
        /// failure path, CloseBatch sets only the outcome strings from the transport result, and
        /// datablock stays as Clear left it.
        /// </summary>
        public class CloseBatchReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;
            public string senddata;
            public string recvdata;
            public CloseBatchReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                datablock = "";
                senddata = "";
                recvdata = "";
            }

            /// <summary>
            /// Overwrites the outcome fields with body tags. CloseBatch and CloseBatchAsync call it
            /// only after the transport response has passed the SUCCESS check.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                response = XMLExtract(xml, "response");
                responsecode = XMLExtract(xml, "responsecode");
                description = XMLExtract(xml, "description");
                responseurl = XMLExtract(xml, "responseurl");
                datablock = XMLExtract(xml, "datablock");
            }
        }

        #endregion

        #region TransactionCompletion

        /// <summary>
        /// Form body for ProcessTransactionCompletion: username, password, gateid and emvtags.
        /// gateid goes through required as its decimal text, so an unset id is sent as "0".
        /// </summary>
        public class ProcessTransactionCompletionRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int gateid { get; set; }
            public string emvtags { get; set; }

            public ProcessTransactionCompletionRequest()
            {
                Clear();
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                emvtags = "";
            }

            /// <summary>
            /// The values are URL-encoded but not null-coalesced. Clear, which the constructor
            /// calls, leaves them empty.
            /// </summary>
            public string Serialize()
            {
                var data =
                    required(nameof(username),UrlEncode(username)) +
                    and(defaulted(nameof(password),UrlEncode(password), "")) +
                    and(required(nameof(gateid),UrlEncode(gateid.ToString()))) +
                    and(defaulted(nameof(emvtags),UrlEncode(emvtags), ""));

                return parameters(data);
            }
        }

        /// <summary>
        /// Has no constructor. Fields not assigned on a given path keep the language default, null,
        /// rather than the empty strings Clear would give.
        /// </summary>
        public class ProcessTransactionCompletionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;

            public string senddata;
            public string recvdata;

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
            }

            /// <summary>
            /// Called only on the SUCCESS path, where it replaces the outcome strings with the
            /// body's own tags.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                response = XMLExtract(xml, "response");
                responsecode = XMLExtract(xml, "responsecode");
                description = XMLExtract(xml, "description");
                responseurl = XMLExtract(xml, "responseurl");
            }
        }
        #endregion

        #region Card level Services

        /// <summary>
        /// Inputs for a surcharge query. Clear presets transtype to SALE and amount to 0.00, so a
        /// request filled in with only credentials and a card still passes values for both that
        /// differ from the empty default given to defaulted.
        /// </summary>
        public class GetSurchargeRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int clientid { get; set; }
            public int siteid { get; set; }
            public string cardnumber { get; set; }
            public string trackdata { get; set; }
            public string emvtags { get; set; }
            public int gateid { get; set; }
            public string encryption_type { get; set; }

            public string transtype { get; set; }
            public string amount { get; set; }
            public string cardpresent { get; set; }
            public string state { get; set; }
            public string country { get; set; }
            public string b2b { get; set; }

            public GetSurchargeRequest()
            {
                Clear();
            }

            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                cardnumber = "";
                trackdata = "";
                emvtags = "";
                gateid = 0;
                encryption_type = "";

                // SALE and 0.00 are the only non-empty presets in this class. Both are plain
                // strings, with no numeric or culture formatting involved.
                transtype = "SALE";
                amount = "0.00";
                cardpresent = "";
                state = "";
                country = "";
                b2b = "";
            }
            /// <summary>
            /// clientid and siteid are compared against "0". gateid is first turned into empty when
            /// it is 0, so all three unset ints equal the default they are paired with. Example:
            /// gateid 0 becomes "" and meets its "" default, while gateid 57 becomes "57". country
            /// is placed before state, the reverse of the property order.
            /// </summary>
            public string Serialize()
            {
                var data =
                    required(nameof(username), UrlEncode(username)) +
                    and(defaulted(nameof(password), UrlEncode(password),"")) +
                    and(defaulted(nameof(clientid), UrlEncode(clientid.ToString()),"0")) +
                    and(defaulted(nameof(siteid), UrlEncode(siteid.ToString()),"0")) +
                    and(defaulted(nameof(cardnumber), UrlEncode(cardnumber), "")) +
                    and(defaulted(nameof(trackdata), UrlEncode(trackdata), "")) +
                    and(defaulted(nameof(gateid), gateid==0?"":UrlEncode(gateid.ToString()), "")) +
                    and(defaulted(nameof(emvtags), UrlEncode(emvtags), "")) +
                    and(defaulted(nameof(encryption_type), UrlEncode(encryption_type), "")) +
                    and(defaulted(nameof(transtype), UrlEncode(transtype), "")) +
                    and(defaulted(nameof(amount), UrlEncode(amount), "")) +
                    and(defaulted(nameof(cardpresent), UrlEncode(cardpresent), "")) +
                    and(defaulted(nameof(country), UrlEncode(country), "")) +
                    and(defaulted(nameof(state), UrlEncode(state), "")) +
                    and(defaulted(nameof(b2b), UrlEncode(b2b), ""));

                return parameters(data);
            }
        }

        /// <summary>
        /// All fields except senddata and recvdata are filled from body tags by DeSerialize. amount
        /// and surcharge stay as strings, and no numeric parsing happens here.
        /// </summary>
        public class GetSurchargeReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public string amount;
            public string surcharge;
            public string surcharge_message;

            public GetSurchargeReply()
            {
                Clear();
            }


            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
                amount = "";
                surcharge = "";
                surcharge_message = "";
            }

            /// <summary>
            /// Assigns every field unconditionally, so a tag missing from the body replaces the
            /// cleared value with whatever XMLExtract returns for absence.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                response = XMLExtract(xml, "response");
                responsecode = XMLExtract(xml, "responsecode");
                description = XMLExtract(xml, "description");
                responseurl = XMLExtract(xml, "responseurl");
                amount = XMLExtract(xml, "amount");
                surcharge = XMLExtract(xml, "surcharge");
                surcharge_message = XMLExtract(xml, "surcharge_message");
            }
        }

        /// <summary>
        /// Close to GetSurchargeRequest, but adds paymenttype, recurring and pin and drops state,
        /// country and b2b. transtype is preset to empty here rather than SALE, while amount is
        /// still preset to 0.00.
        /// </summary>
        public class GetConvenienceFeeRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int clientid { get; set; }
            public int siteid { get; set; }
            public string cardnumber { get; set; }
            public string trackdata { get; set; }
            public string emvtags { get; set; }
            public int gateid { get; set; }
            public string encryption_type { get; set; }
            public string paymenttype { get; set; }
            public string transtype { get; set; }
            public string amount { get; set; }
            public string cardpresent { get; set; }
            public string recurring { get; set; }
            public string pin { get; set; }

            public GetConvenienceFeeRequest()
            {
                Clear();
            }

            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                cardnumber = "";
                trackdata = "";
                emvtags = "";
                gateid = 0;
                encryption_type = "";
                paymenttype = "";
                transtype = "";
                amount = "0.00";
                cardpresent = "";
                recurring = "";
                pin = "";
            }

            /// <summary>
            /// Every string is URL-encoded before being passed to defaulted. The defaults are "0"
            /// for the two ints and empty for the rest, so the preset amount 0.00 differs from its
            /// default.
            /// </summary>
            public string Serialize()
            {
                var data =
                    required(nameof(username), UrlEncode(username)) +
                    and(defaulted(nameof(password), UrlEncode(password), "")) +
                    and(defaulted(nameof(clientid), UrlEncode(clientid.ToString()), "0")) +
                    and(defaulted(nameof(siteid), UrlEncode(siteid.ToString()), "0")) +
                    and(defaulted(nameof(cardnumber), UrlEncode(cardnumber), "")) +
                    and(defaulted(nameof(trackdata), UrlEncode(trackdata), "")) +
                    and(defaulted(nameof(emvtags), UrlEncode(emvtags), "")) +
                    and(defaulted(nameof(encryption_type), UrlEncode(encryption_type), "")) +
                    and(defaulted(nameof(paymenttype), UrlEncode(paymenttype), "")) +
                    and(defaulted(nameof(transtype), UrlEncode(transtype), "")) +
                    and(defaulted(nameof(amount), UrlEncode(amount), "")) +
                    and(defaulted(nameof(cardpresent), UrlEncode(cardpresent), "")) +
                    and(defaulted(nameof(recurring), UrlEncode(recurring), "")) +
                    and(defaulted(nameof(pin), UrlEncode(pin), ""));

                return parameters(data);
            }
        }

        /// <summary>
        /// Clear presets conveniencefee_receiptlabel to "Convenience Fee:". DeSerialize assigns
        /// that field from the body unconditionally, so the preset is replaced whenever a reply is
        /// parsed.
        /// </summary>
        public class GetConvenienceFeeReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public string amount;
            public string conveniencefee;
            public string conveniencefee_message;
            public string conveniencefee_receiptlabel;
            public string ruleid;

            public GetConvenienceFeeReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
                amount = "";
                conveniencefee = "";
                conveniencefee_message = "";
                conveniencefee_receiptlabel = "Convenience Fee:";
                ruleid = "";
            }

            internal void DeSerialize(string xml)
            {
                response = XMLExtract(xml, "response");
                responsecode = XMLExtract(xml, "responsecode");
                description = XMLExtract(xml, "description");
                responseurl = XMLExtract(xml, "responseurl");
                amount = XMLExtract(xml, "amount");
                conveniencefee = XMLExtract(xml, "conveniencefee");
                conveniencefee_message = XMLExtract(xml, "conveniencefee_message");
                // Assigned even when the tag is absent, so the preset label from Clear does not
                // act as a fallback for a parsed reply.
                conveniencefee_receiptlabel = XMLExtract(xml, "conveniencefee_receiptlabel");
                
            }
        }

        /// <summary>
        /// Inputs for a card-count query, identifying the card by number, track data or EMV tags.
        /// transtype is preset to empty and passed to defaulted with an empty default.
        /// </summary>
        public class GetBINCountRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int clientid { get; set; }
            public int siteid { get; set; }
            public string cardnumber { get; set; }
            public string trackdata { get; set; }
            public string emvtags { get; set; }
            public int gateid { get; set; }
            public string encryption_type { get; set; }
            public string transtype { get; set; }
            
            public GetBINCountRequest()
            {
                Clear();
            }

            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                cardnumber = "";
                trackdata = "";
                emvtags = "";
                gateid = 0;
                encryption_type = "";
                transtype = "";
            }

            /// <summary>
            /// Same layout as the other card-level requests. The two ints pair with "0" and the
            /// strings with empty, and each value is URL-encoded before wrapping.
            /// </summary>
            public string Serialize()
            {
                var data =
                    required(nameof(username), UrlEncode(username)) +
                    and(defaulted(nameof(password), UrlEncode(password), "")) +
                    and(defaulted(nameof(clientid), UrlEncode(clientid.ToString()), "0")) +
                    and(defaulted(nameof(siteid), UrlEncode(siteid.ToString()), "0")) +
                    and(defaulted(nameof(cardnumber), UrlEncode(cardnumber), "")) +
                    and(defaulted(nameof(trackdata), UrlEncode(trackdata), "")) +
                    and(defaulted(nameof(emvtags), UrlEncode(emvtags), "")) +
                    and(defaulted(nameof(encryption_type), UrlEncode(encryption_type), "")) +
                    and(defaulted(nameof(transtype), UrlEncode(transtype), ""));
                    
                return parameters(data);
            }
        }

        /// <summary>
        /// Counts per card category, parsed from body tags. The type has no constructor calling
        /// Clear. Its ints start at 0 by language default, but its strings start as null until
        /// DeSerialize or Clear assigns them.
        /// </summary>
        public class GetBINCountReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public string message;
            public int NRecords;
            public int DebitCount;
            public int CheckCount;
            public int CreditCount;
            public int PrepaidCount;
            public int BusinessCount;
            public int InternationalCount;
            public int GiftCount;
            public int EBTCount;
            public int HealthCount;
            public int WICCount;

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
                message = "";
                NRecords = 0;
                DebitCount = 0;
                CheckCount = 0;
                CreditCount = 0;
                PrepaidCount = 0;
                BusinessCount = 0;
                InternationalCount = 0;
                GiftCount = 0;
                EBTCount = 0;
                HealthCount = 0;
                WICCount = 0;
            }

            internal void DeSerialize(string xml)
            {
                response = XMLExtract(xml, "response");
                responsecode = XMLExtract(xml, "responsecode");
                description = XMLExtract(xml, "description");
                responseurl = XMLExtract(xml, "responseurl");
                message = XMLExtract(xml, "message");
                // Each count is read through safe_str_to_int with 0 as the fallback argument.
                // Example: a body containing <NRecords>3</NRecords> gives NRecords = 3.
                NRecords = safe_str_to_int(XMLExtract(xml, "NRecords"),0);
                DebitCount = safe_str_to_int(XMLExtract(xml, "DebitCount"),0);
                CheckCount = safe_str_to_int(XMLExtract(xml, "CheckCount"),0);
                CreditCount = safe_str_to_int(XMLExtract(xml, "CreditCount"),0);
                PrepaidCount = safe_str_to_int(XMLExtract(xml, "PrepaidCount"),0);
                BusinessCount = safe_str_to_int(XMLExtract(xml, "BusinessCount"),0);
                InternationalCount = safe_str_to_int(XMLExtract(xml, "InternationalCount"),0);
                GiftCount = safe_str_to_int(XMLExtract(xml, "GiftCount"),0);
                EBTCount = safe_str_to_int(XMLExtract(xml, "EBTCount"), 0);
                HealthCount = safe_str_to_int(XMLExtract(xml, "HealthCount"), 0);
                WICCount = safe_str_to_int(XMLExtract(xml, "WICCount"), 0);
            }        
        }

        /// <summary>
        /// Inputs for a health-card query. Unlike GetSurchargeRequest, which blanks a 0 gateid and
        /// compares it with empty, this class passes gateid's text with a "0" default; both pair an
        /// unset id with its own default. Here gateid is placed before the card fields.
        /// </summary>
        public class GetHealthCardRequest
        {
            public string username { get; set; }
            public string password { get; set; }
            public int clientid { get; set; }
            public int siteid { get; set; }
            public string cardnumber { get; set; }
            public string trackdata { get; set; }
            public string emvtags { get; set; }
            public int gateid { get; set; }
            public string encryption_type { get; set; }

            public GetHealthCardRequest()
            {
                Clear();
            }

            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                cardnumber = "";
                trackdata = "";
                emvtags = "";
                gateid = 0;
                encryption_type = "";
            }

            public string Serialize()
            {
                var data =
                    required(nameof(username), UrlEncode(username)) +
                    and(defaulted(nameof(password), UrlEncode(password), "")) +
                    and(defaulted(nameof(clientid), UrlEncode(clientid.ToString()), "0")) +
                    and(defaulted(nameof(siteid), UrlEncode(siteid.ToString()), "0")) +
                    and(defaulted(nameof(gateid), UrlEncode(gateid.ToString()), "0")) + // this one is optional on past api's...weird
                    and(defaulted(nameof(cardnumber), UrlEncode(cardnumber), "")) +
                    and(defaulted(nameof(trackdata), UrlEncode(trackdata), "")) +
                    and(defaulted(nameof(emvtags), UrlEncode(emvtags), "")) +
                    and(defaulted(nameof(encryption_type), UrlEncode(encryption_type), ""));

                return parameters(data);
            }
        }

        /// <summary>
        /// Result of a health-card query. Like GetBINCountReply it has no constructor, so its
        /// strings start as null until assigned.
        /// </summary>
        public class GetHealthCardReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string senddata;
            public string recvdata;
            public string message;
            public int NRecords;
            public bool HealthCard;

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                senddata = "";
                recvdata = "";
                message = "";
                NRecords = 0;
                HealthCard = false;
            }

            internal void DeSerialize(string xml)
            {
                response = XMLExtract(xml, "response");
                responsecode = XMLExtract(xml, "responsecode");
                description = XMLExtract(xml, "description");
                responseurl = XMLExtract(xml, "responseurl");
                message = XMLExtract(xml, "message");
                NRecords = safe_str_to_int(XMLExtract(xml, "NRecords"), 0);
                // The flag is read through safe_str_to_bool with false as the fallback argument.
                // The count uses safe_str_to_int with 0, as in GetBINCountReply.
                HealthCard = safe_str_to_bool(XMLExtract(xml, "HealthCard"), false);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Kind of exchange a TransactionLog entry records: a main transaction or a completion.
        /// </summary>
        public enum TransactionLogType
        {
            Transaction,
            Completion
        };

        /// <summary>
        /// Record of one request/response exchange. Every value is set in the constructor, and the
        /// setters are private, so entries cannot change afterwards. Times are stored exactly as
        /// passed, with no conversion, so ResponseTime minus RequestTime is the round trip only
        /// when both come from the same clock.
        /// </summary>
        public class TransactionLog
        {
            public DateTime RequestTime { get; private set; }
            public DateTime ResponseTime { get; private set; }

            public TransactionLogType TransactionType { get; private set; }
            public string Request { get; private set; }
            public string Response { get; private set; }


            public TransactionLog(TransactionLogType transactionType, string request, string response, DateTime requestTime, DateTime responseTime)
            {
                RequestTime = requestTime;
                ResponseTime = responseTime;

                TransactionType = transactionType;
                Request = request;
                Response = response;
            }
        }

    }
}
