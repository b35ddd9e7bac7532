/*
 * Wraps a set of crypto-payment web endpoints. Each public method turns a request object into a
 * form body with its Serialize method, posts it to a base URL plus a fixed path, and fills a reply
 * object from the returned XML or HTML. Connection settings (the two base URLs, the proxy, the
 * preconfigured-proxy flag and the debug flag) are not stored on Crypto but forwarded to a TaldeTo
 * held in Parent, which is created on first use when none was supplied. Transaction, status,
 * wallet and currency calls go to transURL through Utility.HttpPost or HttpPostAsync and check for
 * an ERROR response before parsing. The two HTML calls go to statsURL through the text variants
 * and hand back the raw block. Every request constructor calls Clear before applying its
 * arguments, and every reply with a postfailed field starts with it set to true.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Diagnostics;

namespace TaldeTo
{
    /// <summary>
    /// Apart from Parent and the endpoint path strings, this class keeps no state of its own. Each
    /// call reads transURL, statsURL, Proxy, UsePreconfigProxy and debug from Parent at the moment
    /// it runs. Changing a setting between calls therefore affects only later calls, and a call
    /// already in progress keeps the values it read.
    /// </summary>
    public class Crypto
    {
        /// <summary>
        /// Settings holder shared by all the properties below. It may be assigned directly, passed
        /// to the TaldeTo constructor, or left null. Each property accessor creates a new TaldeTo
        /// when it is null, so the class never reads settings through a null Parent. When a caller
        /// passes in its own TaldeTo, writes through these properties change that object, and any
        /// other code holding the same reference sees the change.
        /// </summary>
        public TaldeTo Parent;

        /// <summary>
        /// Base for the transaction, status, wallet and currency endpoints. The path fields are
        /// appended by plain string concatenation, so no slash is added or removed between them.
        /// For example, a transURL without a trailing slash plus "/soft/GetCryptoTransaction.asp"
        /// gives one slash, while a transURL ending in "/" gives two.
        /// </summary>
        public string transURL
        {
            get
            {
                // Because creation happens in the getter too, even a read allocates a TaldeTo when
                // Parent is null. Every later read or write then goes to that same instance.
                if (Parent == null) { Parent = new TaldeTo(); }
                return Parent.transURL;
            }
            set
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                Parent.transURL = value;
            }
        }
        /// <summary>
        /// Base used only by GetCryptoTransactionHTML, GetCryptoHTMLPage and their async forms. The
        /// XML-reply methods never read it.
        /// </summary>
        public string statsURL
        {
            get
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                return Parent.statsURL;
            }
            set
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                Parent.statsURL = value;
            }
        }
        /// <summary>
        /// Passed unchanged to every Utility post call along with UsePreconfigProxy. How the two
        /// settings interact is decided inside Utility, not here.
        /// </summary>
        public IWebProxy Proxy
        {
            get
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                return Parent.Proxy;
            }
            set
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                Parent.Proxy = value;
            }
        }
        public bool UsePreconfigProxy
        {
            get
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                return Parent.UsePreconfigProxy;
            }
            set
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                Parent.UsePreconfigProxy = value;
            }
        }
        /// <summary>
        /// Only the XML-reply methods consult this flag, to decide whether to copy senddata and
        /// recvdata onto the reply. The HTML methods do not read it.
        /// </summary>
        public bool debug
        {
            get
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                return Parent.debug;
            }
            set
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                Parent.debug = value;
            }
        }

        /// <summary>
        /// Paths appended to transURL or to statsURL depending on the method. They are internal
        /// instance fields, so code in the same assembly can change them per Crypto instance
        /// without touching the shared base URLs on Parent.
        /// </summary>
        internal string ProcessCryptoTransactionBaseUrl = "/wswebservices/ProcessCryptoTransaction.asp";
        internal string GetCryptoTransactionBaseUrl = "/soft/GetCryptoTransaction.asp";
        internal string GetCryptoTransactionHTMLBaseUrl = "/soft/GetCryptoTransactionHTML.asp";
        internal string GetCryptoHTMLPageBaseUrl = "/soft/GetCryptoHTMLPage.asp";
        internal string GetCryptoTransactionStatusBaseUrl = "/soft/GetCryptoTransactionStatus.asp";
        internal string SendCryptoWalletBaseUrl = "/wswebservices/SendCryptoWallet.asp";
        internal string GetCryptoCurrenciesBaseUrl = "/soft/GetCryptoCurrencies.asp";

        /// <summary>
        /// Leaves Parent null; the first property read or write creates it.
        /// </summary>
        public Crypto()
        {
        }

        /// <summary>
        /// debug is written through its property, so this constructor already creates Parent.
        /// </summary>
        public Crypto(bool Debug)
        {
            debug = Debug;
        }

        /// <summary>
        /// Both URLs are written through their properties. The first assignment creates a TaldeTo,
        /// and both values end up stored on that one instance.
        /// </summary>
        public Crypto(string transurl, string statsurl)
        {
            transURL = transurl;
            statsURL = statsurl;
        }

        public Crypto(string transurl, string statsurl, bool Debug)
        {
            transURL = transurl;
            statsURL = statsurl;
            debug = Debug;
        }

        /// <summary>
        /// Keeps the caller's TaldeTo, and later settings changes through this Crypto are written
        /// back to it. A null argument behaves like the parameterless constructor, because the
        /// properties create a TaldeTo on first access.
        /// </summary>
        public Crypto(TaldeTo parent)
        {
            Parent = parent;
        }

        /// <summary>
        /// Posts a new transaction and builds the reply in three stages: optional debug copies,
        /// transport results from the HttpPostReply, then fields parsed from the reply XML. This
        /// method does not throw on an ERROR response; it reports it through response and approved.
        /// An exception thrown by request.Serialize, for example on a null string field, reaches
        /// the caller before anything is posted.
        /// </summary>
        public ProcessCryptoTransactionReply ProcessCryptoTransaction(ProcessCryptoTransactionRequest request, int timeout = 90)
        {
            ProcessCryptoTransactionReply ret = new ProcessCryptoTransactionReply();

            // Reading transURL here creates Parent if it is still null, before any network work
            // starts.
            string url = transURL + ProcessCryptoTransactionBaseUrl;
            string sendData = request.Serialize();

            // Zero is treated as unset and replaced by 60, which is lower than the default of 90
            // used when the argument is omitted. For example, timeout 0 posts with 60 and an
            // omitted timeout posts with 90. Negative values are passed to Utility unchanged.
            if (timeout == 0)
            {
                timeout = 60;
            }

            // Proxy and UsePreconfigProxy are read at call time from Parent, so a proxy set on a
            // shared TaldeTo takes effect here too.
            HttpPostReply responsedata = Utility.HttpPost(url, sendData, timeout, Proxy, UsePreconfigProxy);

            // The raw request and reply text are copied only in debug mode. With debug off,
            // senddata and recvdata keep the empty strings from Clear, even though the reply text
            // was received and is parsed below.
            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            // Transport fields are copied whether or not the post worked. postfailed here
            // overwrites the true set by Clear with the value from the HTTP exchange.
            ret.response = responsedata.response;
            // The code arrives as a string and is converted by Utility.safe_str_to_int, with 0
            // passed as the fallback argument.
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            // An ERROR response with no gateid tag in the received XML is marked approved = "E"
            // and not parsed, so every other parsed field keeps its Clear value. If the server
            // says ERROR but still returns a gateid, the reply is parsed normally and the
            // transaction fields stay available. The test trims and upper-cases, so " error " also
            // matches. It reads recvdata from responsedata rather than from ret, so it works with
            // debug off, and it calls Trim on response directly, relying on that string being
            // non-null.
            if (responsedata.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(responsedata.recvdata, "gateid") == "")
            {
                ret.approved = "E";
            }
            else
            {
                // DeSerialize overwrites approved and the other transaction fields from the XML.
                // It leaves the transport fields set above as they are.
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Same steps as ProcessCryptoTransaction but awaits Utility.HttpPostAsync. The timeout
        /// mapping, debug copies and ERROR/gateid rule are identical, so a change to one of the
        /// pair needs the same change in the other.
        /// </summary>
        public async System.Threading.Tasks.Task<ProcessCryptoTransactionReply> ProcessCryptoTransactionAsync(ProcessCryptoTransactionRequest request, int timeout = 90)
        {
            ProcessCryptoTransactionReply ret = new ProcessCryptoTransactionReply();

            string url = transURL + ProcessCryptoTransactionBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = await Utility.HttpPostAsync(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            // Same ERROR-without-gateid rule as the synchronous form: approved becomes "E" and
            // nothing is parsed.
            if (responsedata.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(responsedata.recvdata, "gateid") == "")
            {
                ret.approved = "E";
            }
            else
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Looks up one transaction through GetCryptoTransactionBaseUrl on transURL. It returns the
        /// same field set as ProcessCryptoTransaction, because both reply types derive from
        /// BaseCryptoTransactionReply and add nothing.
        /// </summary>
        public GetCryptoTransactionReply GetCryptoTransaction(GetCryptoTransactionRequest request, int timeout = 90)
        {
            GetCryptoTransactionReply ret = new GetCryptoTransactionReply();

            string url = transURL + GetCryptoTransactionBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = Utility.HttpPost(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            // When the lookup fails with ERROR and the server sends no gateid, approved "E" is the
            // only parsed field set. Callers can test it without checking response text.
            if (responsedata.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(responsedata.recvdata, "gateid") == "")
            {
                ret.approved = "E";
            }
            else
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Asynchronous twin of GetCryptoTransaction. It awaits HttpPostAsync and otherwise builds
        /// the reply in the same order.
        /// </summary>
        public async System.Threading.Tasks.Task<GetCryptoTransactionReply> GetCryptoTransactionAsync(GetCryptoTransactionRequest request, int timeout = 90)
        {
            GetCryptoTransactionReply ret = new GetCryptoTransactionReply();

            string url = transURL + GetCryptoTransactionBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = await Utility.HttpPostAsync(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            if (responsedata.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(responsedata.recvdata, "gateid") == "")
            {
                ret.approved = "E";
            }
            else
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Fetches an HTML rendering of a transaction from statsURL through Utility.HttpPostText
        /// and returns the datablock as html. This reply has no response, postfailed or approved
        /// field, so a failed post shows only as whatever datablock holds. Unlike the XML methods,
        /// senddata and recvdata are copied whatever debug is. The default timeout here is 60, the
        /// same value zero is mapped to.
        /// </summary>
        public GetCryptoTransactionHTMLReply GetCryptoTransactionHTML(GetCryptoTransactionHTMLRequest request, int timeout = 60)
        {
            GetCryptoTransactionHTMLReply ret = new GetCryptoTransactionHTMLReply();

            string url = statsURL + GetCryptoTransactionHTMLBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReplyText responsedata = Utility.HttpPostText(url, sendData, timeout, Proxy, UsePreconfigProxy);

            // No ERROR test is made; the datablock is handed back as is, whatever the server
            // returned.
            ret.html = responsedata.datablock;
            ret.senddata = responsedata.senddata;
            ret.recvdata = responsedata.recvdata;

            return (ret);
        }

        /// <summary>
        /// The async form sets html only. senddata and recvdata stay empty strings from Clear,
        /// unlike in the synchronous form, and debug does not change that.
        /// </summary>
        public async System.Threading.Tasks.Task<GetCryptoTransactionHTMLReply> GetCryptoTransactionHTMLAsync(GetCryptoTransactionHTMLRequest request, int timeout = 60)
        {
            GetCryptoTransactionHTMLReply ret = new GetCryptoTransactionHTMLReply();

            string url = statsURL + GetCryptoTransactionHTMLBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReplyText responsedata = await Utility.HttpPostTextAsync(url, sendData, timeout, Proxy, UsePreconfigProxy);

            ret.html = responsedata.datablock;

            return (ret);
        }

        /// <summary>
        /// Fetches a full HTML page from statsURL. The steps match GetCryptoTransactionHTML; only
        /// the endpoint path and the request and reply types differ.
        /// </summary>
        public GetCryptoHTMLPageReply GetCryptoHTMLPage(GetCryptoHTMLPageRequest request, int timeout = 60)
        {
            GetCryptoHTMLPageReply ret = new GetCryptoHTMLPageReply();

            string url = statsURL + GetCryptoHTMLPageBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReplyText responsedata = Utility.HttpPostText(url, sendData, timeout, Proxy, UsePreconfigProxy);

            // As in GetCryptoTransactionHTML, the raw request and reply text are copied even when
            // debug is off.
            ret.html = responsedata.datablock;
            ret.senddata = responsedata.senddata;
            ret.recvdata = responsedata.recvdata;

            return (ret);
        }

        /// <summary>
        /// Like GetCryptoTransactionHTMLAsync, this form fills html only and leaves the request and
        /// reply text empty.
        /// </summary>
        public async System.Threading.Tasks.Task<GetCryptoHTMLPageReply> GetCryptoHTMLPageAsync(GetCryptoHTMLPageRequest request, int timeout = 60)
        {
            GetCryptoHTMLPageReply ret = new GetCryptoHTMLPageReply();

            string url = statsURL + GetCryptoHTMLPageBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReplyText responsedata = await Utility.HttpPostTextAsync(url, sendData, timeout, Proxy, UsePreconfigProxy);

            ret.html = responsedata.datablock;

            return (ret);
        }

        /// <summary>
        /// Returns the fuller status record held by GetCryptoTransactionStatusReply, which has its
        /// own field set and does not derive from the base reply. It uses the same ERROR/gateid
        /// rule as the transaction calls, setting approved to "E" when no gateid came back.
        /// </summary>
        public GetCryptoTransactionStatusReply GetCryptoTransactionStatus(GetCryptoTransactionStatusRequest request, int timeout = 90)
        {
            GetCryptoTransactionStatusReply ret = new GetCryptoTransactionStatusReply();

            string url = transURL + GetCryptoTransactionStatusBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = Utility.HttpPost(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            // This reply type also has an approved field, so the "E" marker works the same way for
            // status lookups as for transactions.
            if (responsedata.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(responsedata.recvdata, "gateid") == "")
            {
                ret.approved = "E";
            }
            else
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Asynchronous twin of GetCryptoTransactionStatus, built in the same order around
        /// HttpPostAsync.
        /// </summary>
        public async System.Threading.Tasks.Task<GetCryptoTransactionStatusReply> GetCryptoTransactionStatusAsync(GetCryptoTransactionStatusRequest request, int timeout = 90)
        {
            GetCryptoTransactionStatusReply ret = new GetCryptoTransactionStatusReply();

            string url = transURL + GetCryptoTransactionStatusBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = await Utility.HttpPostAsync(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            if (responsedata.response.Trim().ToUpper() == "ERROR" && Utility.XMLExtract(responsedata.recvdata, "gateid") == "")
            {
                ret.approved = "E";
            }
            else
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Asks the server to send a transaction's wallet details by email, cc and SMS, and reads
        /// back one delivery result per channel. The reply has no approved field.
        /// </summary>
        public SendCryptoWalletReply SendCryptoWallet(SendCryptoWalletRequest request, int timeout = 90)
        {
            SendCryptoWalletReply ret = new SendCryptoWalletReply();

            string url = transURL + SendCryptoWalletBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = Utility.HttpPost(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            // Only the ERROR text is checked here, with no gateid exception. Any non-ERROR
            // response is parsed into the three delivery results, while an ERROR response leaves
            // their status and info as empty strings from Clear.
            if (responsedata.response.Trim().ToUpper() != "ERROR")
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Asynchronous twin of SendCryptoWallet, with the same ERROR-only test before parsing.
        /// </summary>
        public async System.Threading.Tasks.Task<SendCryptoWalletReply> SendCryptoWalletAsync(SendCryptoWalletRequest request, int timeout = 90)
        {
            SendCryptoWalletReply ret = new SendCryptoWalletReply();

            string url = transURL + SendCryptoWalletBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = await Utility.HttpPostAsync(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            if (responsedata.response.Trim().ToUpper() != "ERROR")
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Lists the crypto currencies available for the clientid and siteid in the request. The
        /// reply carries a list instead of transaction fields.
        /// </summary>
        public GetCryptoCurrenciesReply GetCryptoCurrencies(GetCryptoCurrenciesRequest request, int timeout = 90)
        {
            GetCryptoCurrenciesReply ret = new GetCryptoCurrenciesReply();

            string url = transURL + GetCryptoCurrenciesBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = Utility.HttpPost(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            // An ERROR response leaves currencies empty, as the constructor made it. Any other
            // response rebuilds the list from the currencies element.
            if (responsedata.response.Trim().ToUpper() != "ERROR")
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Asynchronous twin of GetCryptoCurrencies; the list is filled the same way after the
        /// await.
        /// </summary>
        public async System.Threading.Tasks.Task<GetCryptoCurrenciesReply> GetCryptoCurrenciesAsync(GetCryptoCurrenciesRequest request, int timeout = 90)
        {
            GetCryptoCurrenciesReply ret = new GetCryptoCurrenciesReply();

            string url = transURL + GetCryptoCurrenciesBaseUrl;
            string sendData = request.Serialize();

            if (timeout == 0)
            {
                timeout = 60;
            }

            HttpPostReply responsedata = await Utility.HttpPostAsync(url, sendData, timeout, Proxy, UsePreconfigProxy);

            if (debug)
            {
                ret.senddata = responsedata.senddata;
                ret.recvdata = responsedata.recvdata;
            }

            ret.response = responsedata.response;
            ret.responsecode = Utility.safe_str_to_int(responsedata.responsecode, 0);
            ret.description = responsedata.description;
            ret.responseurl = responsedata.responseurl;
            ret.postfailed = responsedata.postfailed;
            ret.postexception = responsedata.postexception;

            if (responsedata.response.Trim().ToUpper() != "ERROR")
            {
                ret.DeSerialize(responsedata.recvdata);
            }

            return (ret);
        }

        /// <summary>
        /// Form fields for a new crypto transaction. The int ids are sent as their decimal text, so
        /// an unset id is sent as "0". Amount, fee, gratuity, confirmation and gas values are
        /// strings and are sent exactly as the caller wrote them.
        /// </summary>
        public class ProcessCryptoTransactionRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public int priceid;
            public string transtype;
            public string postback_url;
            public string firstname;
            public string lastname;
            public string email;
            public string amount;
            public string crypto_currency;
            public int gateid;
            public string client_transref;
            public string address;
            public string city;
            public string state;
            public string zip;
            public string country;
            public string phone;
            public string company;
            public string customerid;
            public string comment;
            public string crypto_label;
            public string crypto_message;
            public string crypto_confirmations;
            public string crypto_gas;
            public string convenience_fee;
            public string gratuity;
            /// <summary>
            /// Sent as "yes" or "no". duplicates_window is an int, set to 30 by Clear, and is sent
            /// alongside it as its decimal text.
            /// </summary>
            public bool allow_duplicates;
            public int duplicates_window;
            /// <summary>
            /// These flags are strings, not bools, and Clear sets them to "no". Serialize
            /// URL-encodes them as given without converting them, unlike SendCryptoWalletRequest,
            /// which runs its flags through Utility.yesno.
            /// </summary>
            public string send_email;
            public string send_cc;
            public string send_sms;
            public string cc_email;
            public string send_wallet_email;
            public string send_wallet_sms;

            /// <summary>
            /// Both constructors call Clear first, so it is the single place where defaults are
            /// set.
            /// </summary>
            public ProcessCryptoTransactionRequest()
            {
                Clear();
            }

            public ProcessCryptoTransactionRequest(
                string Username,
                string Password
            )
            {
                Clear();
                username = Username;
                password = Password;
            }

            /// <summary>
            /// Resets every field to a non-null default: empty strings, zero ids, allow_duplicates
            /// false, duplicates_window 30 and "no" for the five send flags. Serialize calls
            /// ToString on most string fields, so a request is reused by calling Clear rather than
            /// by assigning null.
            /// </summary>
            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                priceid = 0;
                transtype = "";
                postback_url = "";
                firstname = "";
                lastname = "";
                email = "";
                amount = "";
                crypto_currency = "";
                gateid = 0;
                client_transref = "";
                address = "";
                city = "";
                state = "";
                zip = "";
                country = "";
                phone = "";
                company = "";
                customerid = "";
                comment = "";
                crypto_label = "";
                crypto_message = "";
                crypto_confirmations = "";
                crypto_gas = "";
                convenience_fee = "";
                gratuity = "";
                allow_duplicates = false;
                duplicates_window = 30;
                send_email = "no";
                send_cc = "no";
                send_sms = "no";
                cc_email = "";
                send_wallet_email = "no";
                send_wallet_sms = "no";
            }

            /// <summary>
            /// Only username and password are null-guarded here; every string value is URL-encoded
            /// as it is added to the form body. Fields left null throw from ToString.
            /// </summary>
            public string Serialize()
            {
                // Builds the body as one fragment per field in a fixed order. username comes first
                // through Utility.required, and each later field is wrapped in Utility.and before
                // everything goes to Utility.parameters. The trailing "" only ends the chain of +
                // operators.
                return (Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username ?? "")) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password ?? ""), "")) +
                    Utility.and(Utility.optional("clientid", clientid.ToString())) +
                    Utility.and(Utility.optional("siteid", siteid.ToString())) +
                    Utility.and(Utility.optional("priceid", priceid.ToString())) +
                    Utility.and(Utility.optional("transtype", Utility.UrlEncode(transtype))) +
                    Utility.and(Utility.optional("postback_url", Utility.UrlEncode(postback_url.ToString()))) +
                    Utility.and(Utility.optional("firstname", Utility.UrlEncode(firstname.ToString()))) +
                    Utility.and(Utility.optional("lastname", Utility.UrlEncode(lastname.ToString()))) +
                    Utility.and(Utility.optional("email", Utility.UrlEncode(email.ToString()))) +
                    Utility.and(Utility.optional("amount", Utility.UrlEncode(amount.ToString()))) +
                    Utility.and(Utility.optional("crypto_currency", Utility.UrlEncode(crypto_currency.ToString()))) +
                    Utility.and(Utility.optional("gateid", gateid.ToString())) +
                    Utility.and(Utility.optional("client_transref", Utility.UrlEncode(client_transref.ToString()))) +
                    Utility.and(Utility.optional("address", Utility.UrlEncode(address.ToString()))) +
                    Utility.and(Utility.optional("city", Utility.UrlEncode(city.ToString()))) +
                    Utility.and(Utility.optional("state", Utility.UrlEncode(state.ToString()))) +
                    Utility.and(Utility.optional("zip", Utility.UrlEncode(zip.ToString()))) +
                    Utility.and(Utility.optional("country", Utility.UrlEncode(country.ToString()))) +
                    Utility.and(Utility.optional("phone", Utility.UrlEncode(phone.ToString()))) +
                    Utility.and(Utility.optional("company", Utility.UrlEncode(company.ToString()))) +
                    Utility.and(Utility.optional("customerid", Utility.UrlEncode(customerid.ToString()))) +
                    Utility.and(Utility.optional("comment", Utility.UrlEncode(comment.ToString()))) +
                    Utility.and(Utility.optional("crypto_label", Utility.UrlEncode(crypto_label.ToString()))) +
                    Utility.and(Utility.optional("crypto_message", Utility.UrlEncode(crypto_message.ToString()))) +
                    Utility.and(Utility.optional("crypto_confirmations", Utility.UrlEncode(crypto_confirmations.ToString()))) +
                    Utility.and(Utility.optional("crypto_gas", Utility.UrlEncode(crypto_gas.ToString()))) +
                    Utility.and(Utility.optional("convenience_fee", Utility.UrlEncode(convenience_fee.ToString()))) +
                    Utility.and(Utility.optional("gratuity", Utility.UrlEncode(gratuity.ToString()))) +
                    Utility.and(Utility.optional("allow_duplicates", (allow_duplicates ? "yes" : "no"))) +
                    Utility.and(Utility.optional("duplicates_window", duplicates_window.ToString())) +
                    Utility.and(Utility.optional("send_email", Utility.UrlEncode(send_email))) +
                    Utility.and(Utility.optional("send_cc", Utility.UrlEncode(send_cc))) +
                    Utility.and(Utility.optional("send_sms", Utility.UrlEncode(send_sms))) +
                    Utility.and(Utility.optional("cc_email", Utility.UrlEncode(cc_email))) +
                    Utility.and(Utility.optional("send_wallet_email", Utility.UrlEncode(send_wallet_email))) +
                    Utility.and(Utility.optional("send_wallet_sms", Utility.UrlEncode(send_wallet_sms))) +
                    ""
                ));
            }
        }

        /// <summary>
        /// Identifies one transaction by gateid. The two-argument constructor leaves gateid at 0
        /// from Clear, so callers set it afterwards.
        /// </summary>
        public class GetCryptoTransactionRequest
        {
            public string username;
            public string password;
            public int gateid;

            public GetCryptoTransactionRequest()
            {
                Clear();
            }

            public GetCryptoTransactionRequest(
                string Username,
                string Password
            )
            {
                Clear();
                username = Username;
                password = Password;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
            }

            /// <summary>
            /// Unlike ProcessCryptoTransactionRequest, fields after username go through
            /// Utility.defaulted with "" as the default argument. gateid is URL-encoded even though
            /// its text is only digits and an optional minus sign.
            /// </summary>
            public string Serialize()
            {
                return (Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username ?? "")) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password ?? ""), "")) +
                    Utility.and(Utility.defaulted("gateid", Utility.UrlEncode(gateid.ToString()), "")) +
                    ""
                ));
            }
        }

        /// <summary>
        /// Request for the HTML rendering of one transaction. The four-argument constructor sets
        /// every field after Clear.
        /// </summary>
        public class GetCryptoTransactionHTMLRequest
        {
            public string username;
            public string password;
            public int gateid;
            public bool include_javascript;

            public GetCryptoTransactionHTMLRequest()
            {
                Clear();
            }

            public GetCryptoTransactionHTMLRequest(
                string Username,
                string Password,
                int GateId,
                bool IncludeJavascript
            )
            {
                Clear();
                username = Username;
                password = Password;
                gateid = GateId;
                include_javascript = IncludeJavascript;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                include_javascript = false;
            }

            public string Serialize()
            {
                // include_javascript is turned into "yes" or "no" before encoding, as in
                // GetCryptoHTMLPageRequest.
                return (Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username ?? "")) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password ?? ""), "")) +
                    Utility.and(Utility.defaulted("gateid", Utility.UrlEncode(gateid.ToString()), "")) +
                    Utility.and(Utility.defaulted("include_javascript", Utility.UrlEncode(include_javascript ? "yes" : "no"), "")) +
                    ""
                ));
            }
        }

        /// <summary>
        /// Has the same fields and serialization as GetCryptoTransactionHTMLRequest; only the
        /// endpoint it is posted to differs.
        /// </summary>
        public class GetCryptoHTMLPageRequest
        {
            public string username;
            public string password;
            public int gateid;
            public bool include_javascript;

            public GetCryptoHTMLPageRequest()
            {
                Clear();
            }

            public GetCryptoHTMLPageRequest(
                string Username,
                string Password,
                int GateId,
                bool IncludeJavascript
            )
            {
                Clear();
                username = Username;
                password = Password;
                gateid = GateId;
                include_javascript = IncludeJavascript;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                include_javascript = false;
            }

            public string Serialize()
            {
                // Produces the same form body as GetCryptoTransactionHTMLRequest would for equal
                // field values.
                return (Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username ?? "")) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password ?? ""), "")) +
                    Utility.and(Utility.defaulted("gateid", Utility.UrlEncode(gateid.ToString()), "")) +
                    Utility.and(Utility.defaulted("include_javascript", Utility.UrlEncode(include_javascript ? "yes" : "no"), "")) +
                    ""
                ));
            }
        }

        /// <summary>
        /// Status lookup by gateid. As with GetCryptoTransactionRequest, the two-argument
        /// constructor leaves gateid at 0.
        /// </summary>
        public class GetCryptoTransactionStatusRequest
        {
            public string username;
            public string password;
            public int gateid;

            public GetCryptoTransactionStatusRequest()
            {
                Clear();
            }

            public GetCryptoTransactionStatusRequest(
                string Username,
                string Password
            )
            {
                Clear();
                username = Username;
                password = Password;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
            }

            public string Serialize()
            {
                return (Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username ?? "")) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password ?? ""), "")) +
                    Utility.and(Utility.defaulted("gateid", Utility.UrlEncode(gateid.ToString()), "")) +
                    ""
                ));
            }
        }

        /// <summary>
        /// clientid and siteid default to 0 from Clear and are sent as "0" unless set, for example
        /// by the four-argument constructor.
        /// </summary>
        public class GetCryptoCurrenciesRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;

            public GetCryptoCurrenciesRequest()
            {
                Clear();
            }

            public GetCryptoCurrenciesRequest(
                string Username,
                string Password,
                int ClientID,
                int SiteID
            )
            {
                Clear();
                username = Username;
                password = Password;
                clientid = ClientID;
                siteid = SiteID;
            }

            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
            }

            public string Serialize()
            {
                // Each field after username goes through Utility.defaulted with "" as the default
                // argument, in the same pattern as the other lookup requests.
                return (Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username ?? "")) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password ?? ""), "")) +
                    Utility.and(Utility.defaulted("clientid", Utility.UrlEncode(clientid.ToString() ?? ""), "")) +
                    Utility.and(Utility.defaulted("siteid", Utility.UrlEncode(siteid.ToString() ?? ""), "")) +
                    ""
                ));
            }
        }

        /// <summary>
        /// Wallet delivery request. Clear sets the three send_* flags to empty strings, unlike
        /// ProcessCryptoTransactionRequest, which defaults its flags to "no". Serialize turns each
        /// flag into its sent value through Utility.yesno.
        /// </summary>
        public class SendCryptoWalletRequest
        {
            public string username;
            public string password;
            public int gateid;
            public string send_wallet_sms;
            public string phone;
            public string send_wallet_email;
            public string email;
            public string send_cc;
            public string ccemail;

            public SendCryptoWalletRequest()
            {
                Clear();
            }

            /// <summary>
            /// Sets only the credentials. gateid stays 0 and the flags and contact fields stay
            /// empty until set.
            /// </summary>
            public SendCryptoWalletRequest(
                string Username,
                string Password
            )
            {
                Clear();
                username = Username;
                password = Password;
            }

            /// <summary>
            /// Sets every field. Send_SMS goes to send_wallet_sms, Send_Email to send_wallet_email
            /// and CCEmail to ccemail.
            /// </summary>
            public SendCryptoWalletRequest(
                string Username,
                string Password,
                int GateId,
                string Send_SMS,
                string Phone,
                string Send_Email,
                string Email,
                string Send_CC,
                string CCEmail
            )
            {
                Clear();
                username = Username;
                password = Password;
                gateid = GateId;
                send_wallet_sms = Send_SMS;
                phone = Phone;
                send_wallet_email = Send_Email;
                email = Email;
                send_cc = Send_CC;
                ccemail = CCEmail;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                send_wallet_sms = "";
                phone = "";
                send_wallet_email = "";
                email = "";
                send_cc = "";
                ccemail = "";
            }

            /// <summary>
            /// Unlike the other requests, the strings here reach Utility.UrlEncode without a ?? ""
            /// fallback, so what a null field does depends on that method. gateid and the three
            /// flags go through required, while email, phone and cc_email go through defaulted with
            /// "". The ccemail field is sent under the name cc_email.
            /// </summary>
            public string Serialize()
            {
                return (Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("send_wallet_email", Utility.UrlEncode(Utility.yesno(send_wallet_email)))) +
                    Utility.and(Utility.required("send_wallet_sms", Utility.UrlEncode(Utility.yesno(send_wallet_sms)))) +
                    Utility.and(Utility.required("send_cc", Utility.UrlEncode(Utility.yesno(send_cc)))) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.defaulted("email", Utility.UrlEncode(email), "")) +
                    Utility.and(Utility.defaulted("phone", Utility.UrlEncode(phone), "")) +
                    Utility.and(Utility.defaulted("cc_email", Utility.UrlEncode(ccemail), "")) +
                    ""
                ));
            }
        }

        /// <summary>
        /// Holds the transport fields plus a list that DeSerialize rebuilds. It has no approved
        /// field, so an error shows only in response, responsecode, description and the post
        /// fields.
        /// </summary>
        public class GetCryptoCurrenciesReply
        {
            public string response;
            public int responsecode;
            public string description;
            public string responseurl;
            public List<CryptoCurrency> currencies;

            public string senddata;
            public string recvdata;
            public bool postfailed;
            public string postexception;

            /// <summary>
            /// The list is created before Clear because Clear calls currencies.Clear(). Swapping
            /// the two lines would throw a NullReferenceException.
            /// </summary>
            public GetCryptoCurrenciesReply()
            {
                currencies = new List<CryptoCurrency>();
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = 0;
                description = "";
                responseurl = "";
                currencies.Clear();
                senddata = "";
                recvdata = "";
                postfailed = true;
                postexception = "";
            }

            /// <summary>
            /// Extracts the content of the currencies element and splits it into CryptoCurrency
            /// entries. DeserializeCurrencies empties the list first, so parsing twice does not
            /// duplicate entries.
            /// </summary>
            public void DeSerialize(string xml)
            {
                DeserializeCurrencies(Utility.XMLExtract(xml, "currencies"));
            }

            /// <summary>
            /// Splits the block at each closing currency tag without an XML parser, matching the
            /// tag in any letter case. cmp is an upper-cased copy used only for searching, and cur
            /// is the original text used for slicing. Both lose the same number of leading
            /// characters on each pass, so an index found in cmp is used directly in cur. Text
            /// after the last closing tag is never parsed.
            /// </summary>
            internal void DeserializeCurrencies(string xml)
            {
                currencies.Clear();
                // Null or empty input leaves the list empty after the Clear above.
                if (!string.IsNullOrEmpty(xml))
                {
                    // Any exception while splitting or parsing is caught and dropped. Entries
                    // added before it stay in the list, and the method returns normally.
                    try
                    {
                        string cmp = xml.ToUpper();
                        string cur = xml;
                        while (cmp.Contains("</CURRENCY>"))
                        {
                            // 11 is the length of "</CURRENCY>", so prec runs from the start of
                            // cur through the end of the first closing tag. Example: for
                            // "<currency>a</currency><currency>b</currency>" the tag is found at
                            // index 11, prec is the first 22 characters "<currency>a</currency>",
                            // and the next pass sees only the second entry.
                            string prec = cur.Substring(0, cmp.IndexOf("</CURRENCY>") + 11);
                            cmp = cmp.Remove(0, prec.Length);
                            cur = cur.Remove(0, prec.Length);
                            // Each chunk is parsed on its own, so the tag lookups in
                            // CryptoCurrency.DeSerialize see only that one currency's fields.
                            CryptoCurrency temp = new CryptoCurrency();
                            temp.DeSerialize(prec);
                            currencies.Add(temp);
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// One entry of GetCryptoCurrenciesReply.currencies, filled from a single currency chunk.
        /// </summary>
        public class CryptoCurrency
        {
            public string crypto_currency;
            public string name;
            public bool alive;
            public int crypto_precision;
            public int fiat_precision;
            public int crypto_confirmations;
            public CryptoCurrency()
			{
                Clear();
            }
            public void Clear()
			{
                crypto_currency = "";
                name = "";
                alive = false;
                crypto_precision = 0;
                fiat_precision = 0;
                crypto_confirmations = 0;
            }
            /// <summary>
            /// Text fields take the extracted value directly. alive and the three int fields go
            /// through the safe_str_to_* helpers with false and 0 as fallback arguments. Every
            /// field is reassigned, so a tag missing from xml replaces the earlier value instead of
            /// keeping it.
            /// </summary>
            public void DeSerialize(string xml)
			{
                crypto_currency = Utility.XMLExtract(xml, "crypto_currency");
                name = Utility.XMLExtract(xml, "name");
                alive = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "alive"), false);
                crypto_precision = Utility.safe_str_to_int(Utility.XMLExtract(xml, "crypto_precision"), 0);
                fiat_precision = Utility.safe_str_to_int(Utility.XMLExtract(xml, "fiat_precision"), 0);
                crypto_confirmations = Utility.safe_str_to_int(Utility.XMLExtract(xml, "crypto_confirmations"), 0);
            }
        }

        /// <summary>
        /// Result shape shared by ProcessCryptoTransaction and GetCryptoTransaction. The first four
        /// fields and the last five are filled by Crypto from the HTTP result; the rest, all
        /// strings, come from DeSerialize. Amounts, rates and timestamps are kept as the server's
        /// text with no number or date parsing.
        /// </summary>
        public class BaseCryptoTransactionReply
        {
            public string response;
            public int responsecode;
            public string description;
            public string responseurl;
            public string approved;
            public string gateid;
            public string bankid;
            public string invoiceno;
            public string firstname;
            public string lastname;
            public string cardtype;
            public string processor;
            public string amount;
            public string fiat_currency;
            public string transaction_status;
            public string blockchain_status;
            public string txid;
            public string crypto_currency;
            public string exchange_rate;
            public string crypto_amount;
            public string crypto_amount_received;
            public string wallet_address;
            public string lightning_invoice;
            public string cash_address;
            public string x_address;
            public string destination_tag;
            public string start_timestamp;
            public string expires_timestamp;
            public string label;
            public string message;
            public string uri;
            public string senddata;
            public string recvdata;
            public bool postfailed;
            public string postexception;

            public BaseCryptoTransactionReply()
            {
                Clear();
            }

            /// <summary>
            /// postfailed starts true, so it stays true on a reply that never had transport results
            /// copied in. Every string starts as "" rather than null.
            /// </summary>
            public void Clear()
            {
                response = "";
                responsecode = 0;
                description = "";
                responseurl = "";
                approved = "";
                gateid = "";
                bankid = "";
                invoiceno = "";
                firstname = "";
                lastname = "";
                cardtype = "";
                processor = "";
                amount = "";
                fiat_currency = "";
                transaction_status = "";
                blockchain_status = "";
                txid = "";
                crypto_currency = "";
                exchange_rate = "";
                crypto_amount = "";
                crypto_amount_received = "";
                wallet_address = "";
                lightning_invoice = "";
                cash_address = "";
                x_address = "";
                destination_tag = "";
                start_timestamp = "";
                expires_timestamp = "";
                label = "";
                message = "";
                uri = "";
                senddata = "";
                recvdata = "";
                postfailed = true;
                postexception = "";
            }

            /// <summary>
            /// Reads each field from the tag of the same name in xml. It does not touch response,
            /// responsecode, description, responseurl or the debug and post fields, so calling it
            /// after Crypto has set them keeps them. On the ERROR-without-gateid path it is not
            /// called at all, and approved is set to "E" instead.
            /// </summary>
            public void DeSerialize(string xml)
            {
                approved = Utility.XMLExtract(xml, "approved");
                gateid = Utility.XMLExtract(xml, "gateid");
                bankid = Utility.XMLExtract(xml, "bankid");
                invoiceno = Utility.XMLExtract(xml, "invoiceno");
                firstname = Utility.XMLExtract(xml, "firstname");
                lastname = Utility.XMLExtract(xml, "lastname");
                cardtype = Utility.XMLExtract(xml, "cardtype");
                processor = Utility.XMLExtract(xml, "processor");
                amount = Utility.XMLExtract(xml, "amount");
                fiat_currency = Utility.XMLExtract(xml, "fiat_currency");
                transaction_status = Utility.XMLExtract(xml, "transaction_status");
                blockchain_status = Utility.XMLExtract(xml, "blockchain_status");
                txid = Utility.XMLExtract(xml, "txid");
                crypto_currency = Utility.XMLExtract(xml, "crypto_currency");
                exchange_rate = Utility.XMLExtract(xml, "exchange_rate");
                crypto_amount = Utility.XMLExtract(xml, "crypto_amount");
                crypto_amount_received = Utility.XMLExtract(xml, "crypto_amount_received");
                wallet_address = Utility.XMLExtract(xml, "wallet_address");
                lightning_invoice = Utility.XMLExtract(xml, "lightning_invoice");
                cash_address = Utility.XMLExtract(xml, "cash_address");
                x_address = Utility.XMLExtract(xml, "x_address");
                destination_tag = Utility.XMLExtract(xml, "destination_tag");
                start_timestamp = Utility.XMLExtract(xml, "start_timestamp");
                expires_timestamp = Utility.XMLExtract(xml, "expires_timestamp");
                label = Utility.XMLExtract(xml, "label");
                message = Utility.XMLExtract(xml, "message");
                uri = Utility.XMLExtract(xml, "uri");
            }
        }

        /// <summary>
        /// Adds no members. ProcessCryptoTransaction and its async form return this type.
        /// </summary>
        public class ProcessCryptoTransactionReply : BaseCryptoTransactionReply
        {
        }

        /// <summary>
        /// Adds no members. GetCryptoTransaction and its async form return this type.
        /// </summary>
        public class GetCryptoTransactionReply : BaseCryptoTransactionReply
        {
        }

        /// <summary>
        /// Has no response or postfailed field. html holds the raw datablock, and senddata and
        /// recvdata are set only by the synchronous GetCryptoHTMLPage.
        /// </summary>
        public class GetCryptoHTMLPageReply
        {
            public string html;
            public string senddata;
            public string recvdata;

            public GetCryptoHTMLPageReply()
            {
                Clear();
            }

            public void Clear()
            {
                html = "";
                senddata = "";
                recvdata = "";
            }
        }

        /// <summary>
        /// Same layout as GetCryptoHTMLPageReply; GetCryptoTransactionHTML fills html, plus
        /// senddata and recvdata in its synchronous form.
        /// </summary>
        public class GetCryptoTransactionHTMLReply
        {
            public string html;
            public string senddata;
            public string recvdata;

            public GetCryptoTransactionHTMLReply()
            {
                Clear();
            }

            public void Clear()
            {
                html = "";
                senddata = "";
                recvdata = "";
            }
        }

        /// <summary>
        /// A wider record than BaseCryptoTransactionReply, with processor, customer, address and IP
        /// fields, and not derived from it. It has no wallet_address, uri or timestamp fields of
        /// its own. All values are kept as strings.
        /// </summary>
        public class GetCryptoTransactionStatusReply
        {
            public string response;
            public int responsecode;
            public string description;
            public string responseurl;
            public string gateid;
            public string transactiondate;
            public string transtype;
            public string approved;
            public string cardtype;
            public string processor;
            public string siteid;
            public string proc_code;
            public string proc_response;
            public string reference;
            public string amount;
            public string surcharge;
            public string conveniencefee;
            public string salestax;
            public string clienttransref;
            public string requestingip;
            public string remoteip;
            public string clerkname;
            public string firstname;
            public string lastname;
            public string address;
            public string city;
            public string state;
            public string zip;
            public string country;
            public string phone;
            public string email;
            public string company;
            public string comment;
            public string transaction_status;
            public string blockchain_status;
            public string blockchain_find_time;
            public string txid;
            public string crypto_currency;
            public string exchange_rate;
            public string exchange_rate_currency;
            public string crypto_amount;
            public string crypto_amount_received;
            public string label;
            public string message;
            public string senddata;
            public string recvdata;
            public bool postfailed;
            public string postexception;

            public GetCryptoTransactionStatusReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = 0;
                description = "";
                responseurl = "";
                gateid = "";
                transactiondate = "";
                transtype = "";
                approved = "";
                cardtype = "";
                processor = "";
                siteid = "";
                proc_code = "";
                proc_response = "";
                reference = "";
                amount = "";
                surcharge = "";
                conveniencefee = "";
                salestax = "";
                clienttransref = "";
                requestingip = "";
                remoteip = "";
                clerkname = "";
                firstname = "";
                lastname = "";
                address = "";
                city = "";
                state = "";
                zip = "";
                country = "";
                phone = "";
                email = "";
                company = "";
                comment = "";
                transaction_status = "";
                blockchain_status = "";
                blockchain_find_time = "";
                txid = "";
                crypto_currency = "";
                exchange_rate = "";
                exchange_rate_currency = "";
                crypto_amount = "";
                crypto_amount_received = "";
                label = "";
                message = "";
                senddata = "";
                recvdata = "";
                postfailed = true;
                postexception = "";
            }

            /// <summary>
            /// Internal, so only code in this assembly, such as the status calls, fills it. It
            /// reads each field from the tag of the same name and leaves the transport and debug
            /// fields alone.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                gateid = Utility.XMLExtract(xml, "gateid");
                transactiondate = Utility.XMLExtract(xml, "transactiondate");
                transtype = Utility.XMLExtract(xml, "transtype");
                approved = Utility.XMLExtract(xml, "approved");
                cardtype = Utility.XMLExtract(xml, "cardtype");
                processor = Utility.XMLExtract(xml, "processor");
                siteid = Utility.XMLExtract(xml, "siteid");
                proc_code = Utility.XMLExtract(xml, "proc_code");
                proc_response = Utility.XMLExtract(xml, "proc_response");
                reference = Utility.XMLExtract(xml, "reference");
                amount = Utility.XMLExtract(xml, "amount");
                surcharge = Utility.XMLExtract(xml, "surcharge");
                conveniencefee = Utility.XMLExtract(xml, "conveniencefee");
                salestax = Utility.XMLExtract(xml, "salestax");
                clienttransref = Utility.XMLExtract(xml, "clienttransref");
                requestingip = Utility.XMLExtract(xml, "requestingip");
                remoteip = Utility.XMLExtract(xml, "remoteip");
                clerkname = Utility.XMLExtract(xml, "clerkname");
                firstname = Utility.XMLExtract(xml, "firstname");
                lastname = Utility.XMLExtract(xml, "lastname");
                address = Utility.XMLExtract(xml, "address");
                city = Utility.XMLExtract(xml, "city");
                state = Utility.XMLExtract(xml, "state");
                zip = Utility.XMLExtract(xml, "zip");
                country = Utility.XMLExtract(xml, "country");
                phone = Utility.XMLExtract(xml, "phone");
                email = Utility.XMLExtract(xml, "email");
                company = Utility.XMLExtract(xml, "company");
                comment = Utility.XMLExtract(xml, "comment");
                transaction_status = Utility.XMLExtract(xml, "transaction_status");
                blockchain_status = Utility.XMLExtract(xml, "blockchain_status");
                blockchain_find_time = Utility.XMLExtract(xml, "blockchain_find_time");
                txid = Utility.XMLExtract(xml, "txid");
                crypto_currency = Utility.XMLExtract(xml, "crypto_currency");
                exchange_rate = Utility.XMLExtract(xml, "exchange_rate");
                exchange_rate_currency = Utility.XMLExtract(xml, "exchange_rate_currency");
                crypto_amount = Utility.XMLExtract(xml, "crypto_amount");
                crypto_amount_received = Utility.XMLExtract(xml, "crypto_amount_received");
                label = Utility.XMLExtract(xml, "label");
                message = Utility.XMLExtract(xml, "message");
            }
        }

        /// <summary>
        /// Transport fields plus one delivery result per channel: email, cc and SMS.
        /// </summary>
        public class SendCryptoWalletReply
        {
            public string response;
            public int responsecode;
            public string description;
            public string responseurl;
            public SendCryptoWalletDeliveryResultReply email_result;
            public SendCryptoWalletDeliveryResultReply cc_result;
            public SendCryptoWalletDeliveryResultReply sms_result;
            public string senddata;
            public string recvdata;
            public bool postfailed;
            public string postexception;

            /// <summary>
            /// The three result objects are created before Clear because Clear calls Clear on each
            /// of them. Creating them afterwards would throw.
            /// </summary>
            public SendCryptoWalletReply()
            {
                email_result = new SendCryptoWalletDeliveryResultReply();
                cc_result = new SendCryptoWalletDeliveryResultReply();
                sms_result = new SendCryptoWalletDeliveryResultReply();
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = 0;
                description = "";
                responseurl = "";
                email_result.Clear();
                cc_result.Clear();
                sms_result.Clear();
                senddata = "";
                recvdata = "";
                postfailed = true;
                postexception = "";
            }

            /// <summary>
            /// Extracts each channel's sub-element and passes it to that result's DeSerialize. A
            /// channel's status and info tags are therefore read only from inside its own element,
            /// even though all three use the same tag names.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                string temp1 = Utility.XMLExtract(xml, "email_result");
                email_result.DeSerialize(temp1);
                string temp2 = Utility.XMLExtract(xml, "cc_result");
                cc_result.DeSerialize(temp2);
                string temp3 = Utility.XMLExtract(xml, "sms_result");
                sms_result.DeSerialize(temp3);
            }
        }

        /// <summary>
        /// status and info for one delivery channel, read from the sub-element that
        /// SendCryptoWalletReply.DeSerialize passes in.
        /// </summary>
        public class SendCryptoWalletDeliveryResultReply
        {
            public string status;
            public string info;

            public SendCryptoWalletDeliveryResultReply()
            {
                Clear();
            }

            public void Clear()
            {
                status = "";
                info = "";
            }

            /// <summary>
            /// Both fields are reassigned on every call, so reusing a result object replaces its
            /// earlier values.
            /// </summary>
            public void DeSerialize(string xml)
            {
                status = Utility.XMLExtract(xml, "status");
                info = Utility.XMLExtract(xml, "info");
            }
        }
    }
}
