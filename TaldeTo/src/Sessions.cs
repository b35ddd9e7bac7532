using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace TaldeTo
{
    public class Sessions
    {
        /// <summary>
        /// The shared settings holder; all URL, proxy and debug values live here, not on this
        /// class.
        /// </summary>
        public TaldeTo Parent;

        public string transURL
        {
            get
            {
                // Each property creates a default parent on first use, so a Sessions built with no
                // parent still has somewhere to keep its settings. Every property reads and writes
                // through this one parent, so instances that share a parent share its URLs, proxy
                // and debug flag.
                if (Parent == null) { Parent = new TaldeTo(); }
                return Parent.transURL;
            }
            set
            {
                if (Parent == null) { Parent = new TaldeTo(); }
                Parent.transURL = value;
            }
        }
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
        /// Paths relative to a base URL. Most are joined to statsURL, but SearchSessions uses
        /// transURL.
        /// </summary>
        internal string CancelSessionBaseUrl = "/soft/cancelsession.asp";
        internal string DestroySessionBaseUrl = "/soft/destroysession.asp";
        internal string CreateSessionBaseUrl = "/soft/createsession.asp";
        internal string CheckSessionBaseUrl = "/soft/checksession.asp";
        internal string SendSessionBaseUrl = "/soft/sendsession.asp";
        internal string SearchSessionsBaseUrl = "/wswebservices/sessions.asmx/SearchSessions";
        internal string GetSessionFieldsBaseUrl = "/wswebservices/sessions.asmx/GetSessionFields";
        internal string SpawnSessionBaseUrl = "/soft/spawnsession.asp";


        public Sessions() { }

        public Sessions(bool Debug)
        {
            debug = Debug;
        }

        /// <summary>
        /// Setting transURL first creates the default parent, and statsURL and debug are then
        /// written to that same instance.
        /// </summary>
        public Sessions(string transurl, string statsurl)
        {
            transURL = transurl;
            statsURL = statsurl;
        }

        public Sessions(string transurl, string statsurl, bool Debug)
        {
            transURL = transurl;
            statsURL = statsurl;
            debug = Debug;
        }

        /// <summary>
        /// Passing null is allowed; the first property access will then create a default parent.
        /// </summary>
        public Sessions(TaldeTo parent)
        {
            Parent = parent;
        }





        public CancelSessionReply CancelSession(CancelSessionRequest request, int timeout = 60)
        {
            CancelSessionReply result = new CancelSessionReply();
            string url = statsURL + CancelSessionBaseUrl;
            string post = request.Serialize();
            // A timeout of zero is treated as the 60 default. Negative values are passed through
            // unchanged.
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            // The raw request and reply text is copied only in debug mode. The request text
            // includes the password, so debug output should be handled with care.
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            // The transport-level status decides the path. On any non-success result the
            // transport's own status fields are copied and the body is not parsed, so on failure
            // the reply holds only transport details.
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                // The reply fields, including response, come from the server's XML, so a transport
                // success can still carry a gateway-level failure in response.
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }
        public async Task<CancelSessionReply> CancelSessionAsync(CancelSessionRequest request, int timeout = 60)
        {
            CancelSessionReply result = new CancelSessionReply();
            string url = statsURL + CancelSessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }

        public DestroySessionReply DestroySession(DestroySessionRequest request, int timeout = 60)
        {
            DestroySessionReply result = new DestroySessionReply();
            string url = statsURL + DestroySessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }
        public async Task<DestroySessionReply> DestroySessionAsync(DestroySessionRequest request, int timeout = 60)
        {
            DestroySessionReply result = new DestroySessionReply();
            string url = statsURL + DestroySessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }


        public CreateSessionReply CreateSession(CreateSessionRequest request, int timeout = 60)
        {
            CreateSessionReply result = new CreateSessionReply();
            string url = statsURL + CreateSessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }
        public async Task<CreateSessionReply> CreateSessionAsync(CreateSessionRequest request, int timeout = 60)
        {
            CreateSessionReply result = new CreateSessionReply();
            string url = statsURL + CreateSessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }

        /// <summary>
        /// Builds a display link only and makes no request. SessionId is appended without URL
        /// encoding, so it must already be safe in a query string.
        /// </summary>
        public string ShowSessionURL(string SessionId)
        {
            return statsURL + "/soft/showsession.asp?sessionid=" + SessionId;
        }

        public CheckSessionReply CheckSession(CheckSessionRequest request, int timeout = 60)
        {
            CheckSessionReply result = new CheckSessionReply();
            string url = statsURL + CheckSessionBaseUrl;
            string post = request.Serialize();
            // Unlike the other calls, CheckSession does not turn a zero timeout into 60; the zero
            // is passed straight to the HTTP helper.
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }


            return result;
        }
        public async Task<CheckSessionReply> CheckSessionAsync(CheckSessionRequest request, int timeout = 60)
        {
            CheckSessionReply result = new CheckSessionReply();
            string url = statsURL + CheckSessionBaseUrl;
            string post = request.Serialize();
            // Zero timeout is passed through here too, matching the synchronous CheckSession.
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }


            return result;
        }

        public SendSessionReply SendSession(SendSessionRequest request, int timeout = 60)
        {
            SendSessionReply result = new SendSessionReply();
            string url = statsURL + SendSessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }
        public async Task<SendSessionReply> SendSessionAsync(SendSessionRequest request, int timeout = 60)
        {
            SendSessionReply result = new SendSessionReply();
            string url = statsURL + SendSessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }

        public SearchSessionsReply SearchSessions(SearchSessionsRequest request, int timeout = 60)
        {
            SearchSessionsReply result = new SearchSessionsReply();
            // Session search goes to the transaction host, unlike every other call in this class.
            string url = transURL + SearchSessionsBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }
        public async Task<SearchSessionsReply> SearchSessionsAsync(SearchSessionsRequest request, int timeout = 60)
        {
            SearchSessionsReply result = new SearchSessionsReply();
            string url = transURL + SearchSessionsBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }

        public GetSessionFieldsReply GetSessionFields(GetSessionFieldsRequest request, int timeout = 60)
        {
            GetSessionFieldsReply result = new GetSessionFieldsReply();
            string url = statsURL + GetSessionFieldsBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }
        public async Task<GetSessionFieldsReply> GetSessionFieldsAsync(GetSessionFieldsRequest request, int timeout = 60)
        {
            GetSessionFieldsReply result = new GetSessionFieldsReply();
            string url = statsURL + GetSessionFieldsBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }

        public SpawnSessionReply SpawnSession(SpawnSessionRequest request, int timeout = 60)
        {
            SpawnSessionReply result = new SpawnSessionReply();
            string url = statsURL + SpawnSessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = Utility.HttpPost(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }
        public async Task<SpawnSessionReply> SpawnSessionAsync(SpawnSessionRequest request, int timeout = 60)
        {
            SpawnSessionReply result = new SpawnSessionReply();
            string url = statsURL + SpawnSessionBaseUrl;
            string post = request.Serialize();
            if (timeout == 0) timeout = 60;
            HttpPostReply data_result = await Utility.HttpPostAsync(url, post, timeout, Proxy, UsePreconfigProxy);
            if (debug) { result.senddata = data_result.senddata; result.recvdata = data_result.recvdata; }
            if (data_result.response.Trim().ToUpper() != "SUCCESS")
            {
                result.response = data_result.response;
                result.responsecode = data_result.responsecode;
                result.description = data_result.description;
                result.responseurl = data_result.responseurl;
            }
            else
            {
                result.DeSerialize(data_result.recvdata);
            }

            return result;
        }


        /// <summary>
        /// Returns a link rather than posting it. Both values are URL-encoded, so for example
        /// sessionid "A B" and amount "1.00" give "...?sessionid=A+B&amp;amount=1.00" if UrlEncode
        /// uses the usual form encoding.
        /// </summary>
        public string MultiSession(MultiSessionRequest request)
        {
            string url = statsURL + "/soft/multisession.asp";
            string post = "";
            post = post + "sessionid=" + Utility.UrlEncode(request.sessionid);
            post = post + "&amount=" + Utility.UrlEncode(request.amount);
            return url + "?" + post;
        }


        public class CreateSessionRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public int priceid;
            public string formname;
            public string transtype;
            public string amount;
            public Dictionary<string, string> userfields;
            public CreateSessionRequest()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                priceid = 0;
                formname = "";
                transtype = "";
                amount = "";
                userfields = new Dictionary<string, string>();
            }
            internal string Serialize()
            {
                string result = "";
                result = result + "username=" + Utility.UrlEncode(username);
                result = result + "&password=" + Utility.UrlEncode(password);
                result = result + "&clientid=" + Utility.UrlEncode(clientid.ToString());
                result = result + "&siteid=" + Utility.UrlEncode(siteid.ToString());
                result = result + "&priceid=" + Utility.UrlEncode(priceid.ToString());
                result = result + "&formname=" + Utility.UrlEncode(formname);
                result = result + "&transtype=" + Utility.UrlEncode(transtype);
                result = result + "&amount=" + Utility.UrlEncode(amount);
                // User field keys go into the post unencoded and only their values are
                // URL-encoded, so keys must already be safe form-field names. Dictionary order
                // decides where they appear after the fixed fields.
                foreach (KeyValuePair<string, string> item in userfields) result += "&" + item.Key + "=" + Utility.UrlEncode(item.Value);
                return result;
            }
        }
        public class CheckSessionRequest
        {
            public string username;
            public string password;
            public string wait;
            public string waitforcompleted;
            public string sessionid;
            public Dictionary<string, string> userfields;
            public CheckSessionRequest()
            {
                username = "";
                password = "";
                wait = "";
                waitforcompleted = "";
                sessionid = "";
                userfields = new Dictionary<string, string>();
            }
            internal string Serialize()
            {
                string result = "";
                result = result + "username=" + Utility.UrlEncode(username);
                result = result + "&password=" + Utility.UrlEncode(password);
                result = result + "&wait=" + Utility.UrlEncode(wait);
                result = result + "&waitforcompleted=" + Utility.UrlEncode(waitforcompleted);
                result = result + "&sessionid=" + Utility.UrlEncode(sessionid);
                // As with session creation, keys are sent raw and only values are encoded.
                foreach (KeyValuePair<string, string> item in userfields) result += "&" + item.Key + "=" + Utility.UrlEncode(item.Value);
                return result;
            }
        }

        public class SendSessionRequest
        {
            public string username;
            public string password;
            public string sessionid;
            public string message;
            public string phone;
            public string email;
            public string email_from;
            public string send_email;
            public string send_sms;
            public string send_html;
            public SendSessionRequest()
            {
                username = "";
                password = "";
                sessionid = "";
                message = "";
                phone = "";
                email = "";
                email_from = "";
                send_email = "";
                send_sms = "";
                send_html = "";
            }
            internal string Serialize()
            {
                string result = "";
                // The username value is sent under the name clientid for this endpoint, unlike the
                // other requests, which send it as username.
                result = result + "clientid=" + Utility.UrlEncode(username);
                result = result + "&password=" + Utility.UrlEncode(password);
                result = result + "&sessionid=" + Utility.UrlEncode(sessionid);
                result = result + "&message=" + Utility.UrlEncode(message);
                result = result + "&phone=" + Utility.UrlEncode(phone);
                result = result + "&email=" + Utility.UrlEncode(email);
                result = result + "&email_from=" + Utility.UrlEncode(email_from);
                // send_email and send_sms are left out of the post entirely when empty, while
                // send_html is always sent, even if blank.
                if (!string.IsNullOrEmpty(send_email)) result = result + "&send_email=" + Utility.UrlEncode(send_email);
                if (!string.IsNullOrEmpty(send_sms)) result = result + "&send_sms=" + Utility.UrlEncode(send_sms);
                result = result + "&send_html=" + Utility.UrlEncode(send_html);
                return result;
            }
        }


        public class CancelSessionRequest
        {
            public string username;
            public string password;
            public string clientid;
            public string sessionid;

            public CancelSessionRequest()
            {
                username = "";
                password = "";
                clientid = "";
                sessionid = "";
            }
            /// <summary>
            /// Field order here puts clientid before password, unlike the order of the
            /// declarations.
            /// </summary>
            internal string Serialize()
            {
                string result = "";
                result = result + "username=" + Utility.UrlEncode(username);
                result = result + "&clientid=" + Utility.UrlEncode(clientid);
                result = result + "&password=" + Utility.UrlEncode(password);
                result = result + "&sessionid=" + Utility.UrlEncode(sessionid);
                return result;
            }
        }

        public class SearchSessionsRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public string startdate;
            public string enddate;
            public string sessionid;
            public string amount;
            public string approvedamt;
            public string transtype;
            public string cardpart;
            public string approved;
            public int gateid;
            public string completed;
            public string cancelled;
            public string reverseorder;

            /// <summary>
            /// Sets the same defaults as Clear, so a reused request can be reset to a state equal
            /// to a new one.
            /// </summary>
            public SearchSessionsRequest()
            {
                Clear();
            }

            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
                // Defaults the search window to today in two-digit-year month/day form. The
                // current culture's date separator replaces the "/" in the format, so the text can
                // differ by locale.
                startdate = System.DateTime.Today.ToString("MM/dd/yy");
                enddate = System.DateTime.Today.ToString("MM/dd/yy");
                sessionid = "";
                amount = "";
                approvedamt = "";
                transtype = "";
                cardpart = "";
                approved = "";
                gateid = 0;
                completed = "";
                cancelled = "";
                reverseorder = "";
            }

            public string Serialize()
            {
                string result = "";
                // Builds the form post with the filters packed into one XML value named searchxml.
                // Only username, startdate and enddate use required; password falls back to an
                // empty default. Each value, searchxml included, is URL-encoded.
                result = Utility.parameters(
                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("startdate", Utility.UrlEncode(startdate))) +
                    Utility.and(Utility.required("enddate", Utility.UrlEncode(enddate))) +
                    Utility.and(Utility.required("searchxml", Utility.UrlEncode(
                        Utility.xml("search",
                            Utility.xml("clientid", clientid.ToString(), true) +
                            Utility.xml("siteid", siteid.ToString(), true) +
                            Utility.xml("sessionid", sessionid.ToString(), true) +
                            Utility.xml("amount", amount, true) +
                            Utility.xml("approvedamt", approvedamt, true) +
                            Utility.xml("transtype", transtype, true) +
                            Utility.xml("cardpart", cardpart, true) +
                            Utility.xml("approved", approved, true) +
                            Utility.xml("gateid", gateid.ToString(), true) +
                            Utility.xml("completed", completed.ToString(), true) +
                            Utility.xml("cancelled", cancelled.ToString(), true) +
                            Utility.xml("reverseorder", "1", true),
                            false
                            ))
                        )));
                return result;
            }

        }

        public class GetSessionFieldsRequest
        {
            public string username;
            public string password;
            public string sessionid;
            public GetSessionFieldsRequest()
            {
                username = "";
                password = "";
                sessionid = "";
            }
            internal string Serialize()
            {
                string result = "";
                result = result + "username=" + Utility.UrlEncode(username);
                result = result + "&password=" + Utility.UrlEncode(password);
                result = result + "&sessionid=" + Utility.UrlEncode(sessionid);
                return result;
            }
        }

        public class SpawnSessionRequest
        {
            public string sessionid;
            public string amount;
            public SpawnSessionRequest()
            {
                sessionid = "";
                amount = "";
            }
            /// <summary>
            /// Only the session id and amount are sent; no credentials are part of this request.
            /// </summary>
            internal string Serialize()
            {
                string result = "";
                result = result + "sessionid=" + Utility.UrlEncode(sessionid);
                result = result + "&amount=" + Utility.UrlEncode(amount);
                return result;
            }
        }

        public class MultiSessionRequest
        {
            public string sessionid;
            public string amount;
            public MultiSessionRequest()
            {
                sessionid = "";
                amount = "";
            }
        }

        public class DestroySessionRequest
        {
            public string username;
            public string password;
            public string sessionid;

            public DestroySessionRequest()
            {
                username = "";
                password = "";
                sessionid = "";
            }
            internal string Serialize()
            {
                string result = "";
                result = result + "username=" + Utility.UrlEncode(username);
                result = result + "&password=" + Utility.UrlEncode(password);
                result = result + "&sessionid=" + Utility.UrlEncode(sessionid);
                return result;
            }
        }




        public class CreateSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string sessionid;

            public string senddata;
            public string recvdata;

            public CreateSessionReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                sessionid = "";
                senddata = ""; recvdata = "";
            }

            /// <summary>
            /// The session id sits at the top level of this reply, not inside a datablock as it
            /// does for CheckSession.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                sessionid = Utility.XMLExtract(xml, "sessionid");
            }
        }


        public class CheckSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string sessionid;
            public string completed;
            public string approved;
            public string declinecount;
            public string gateid;
            public string transtype;
            public string authcode;
            public string avsreply;
            public string cvv2reply;
            public string declinestr;
            public string cardtype;
            public string cardname;
            public string first6;
            public string last4;
            public string keyed;
            public string expmonth;
            public string expyear;
            public string approvedamt;
            public string tip;
            public string bal;
            public string invoiceno;
            public string corporatecardindicator;
            public string processor_token;
            public string surcharge;
            public string conveniencefee;
            public Dictionary<string, string> userfields;
            public string senddata;
            public string recvdata;

            public CheckSessionReply()
            {
                // The dictionary must exist before Clear runs, because Clear calls
                // userfields.Clear().
                userfields = new Dictionary<string, string>();
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                sessionid = "";
                completed = "";
                approved = "";
                declinecount = "";
                gateid = "";
                transtype = "";
                authcode = "";
                avsreply = "";
                cvv2reply = "";
                declinestr = "";
                cardtype = "";
                cardname = "";
                first6 = "";
                last4 = "";
                keyed = "";
                expmonth = "";
                expyear = "";
                approvedamt = "";
                tip = "";
                bal = "";
                invoiceno = "";
                corporatecardindicator = "";
                processor_token = "";
                surcharge = "";
                conveniencefee = "";
                userfields.Clear();
                senddata = ""; recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                // Card and session details are read only when the reply itself reports success;
                // otherwise those fields keep their cleared values.
                if (response.ToUpper() == "SUCCESS")
                {
                    string datablock = Utility.XMLExtract(xml, "datablock");
                    sessionid = Utility.XMLExtract(datablock, "sessionid");
                    completed = Utility.XMLExtract(datablock, "completed");
                    approved = Utility.XMLExtract(datablock, "approved");
                    declinecount = Utility.XMLExtract(datablock, "declinecount");
                    gateid = Utility.XMLExtract(datablock, "gateid");
                    transtype = Utility.XMLExtract(datablock, "transtype");
                    authcode = Utility.XMLExtract(datablock, "authcode");
                    avsreply = Utility.XMLExtract(datablock, "avsreply");
                    cvv2reply = Utility.XMLExtract(datablock, "cvv2reply");
                    declinestr = Utility.XMLExtract(datablock, "declinestr");
                    cardtype = Utility.XMLExtract(datablock, "cardtype");
                    cardname = Utility.XMLExtract(datablock, "cardname");
                    first6 = Utility.XMLExtract(datablock, "first6");
                    last4 = Utility.XMLExtract(datablock, "last4");
                    keyed = Utility.XMLExtract(datablock, "keyed");
                    expmonth = Utility.XMLExtract(datablock, "expmonth");
                    expyear = Utility.XMLExtract(datablock, "expyear");
                    invoiceno = Utility.XMLExtract(datablock, "invoiceno");
                    approvedamt = Utility.XMLExtract(datablock, "approvedamt");
                    tip = Utility.XMLExtract(datablock, "tip");
                    bal = Utility.XMLExtract(datablock, "bal");
                    corporatecardindicator = Utility.XMLExtract(datablock, "corporatecardindicator");
                    processor_token = Utility.XMLExtract(datablock, "processor_token");
                    surcharge = Utility.XMLExtract(datablock, "surcharge");
                    conveniencefee = Utility.XMLExtract(datablock, "conveniencefee");
                    // Names already mapped to dedicated fields are listed in upper case, which
                    // suggests XMLExtractAll compares names in upper case. Every other tag in the
                    // datablock then lands in userfields. A new dedicated field must be added here
                    // as well, or it will also show up as a user field.
                    List<string> exclude = new List<string>();
                    exclude.Add("sessionid".ToUpper());
                    exclude.Add("completed".ToUpper());
                    exclude.Add("approved".ToUpper());
                    exclude.Add("declinecount".ToUpper());
                    exclude.Add("gateid".ToUpper());
                    exclude.Add("transtype".ToUpper());
                    exclude.Add("authcode".ToUpper());
                    exclude.Add("avsreply".ToUpper());
                    exclude.Add("cvv2reply".ToUpper());
                    exclude.Add("declinestr".ToUpper());
                    exclude.Add("cardtype".ToUpper());
                    exclude.Add("cardname".ToUpper());
                    exclude.Add("first6".ToUpper());
                    exclude.Add("last4".ToUpper());
                    exclude.Add("keyed".ToUpper());
                    exclude.Add("expmonth".ToUpper());
                    exclude.Add("expyear".ToUpper());
                    exclude.Add("invoiceno".ToUpper());
                    exclude.Add("corporatecardindicator".ToUpper());
                    exclude.Add("processor_token".ToUpper());
                    exclude.Add("surcharge".ToUpper());
                    exclude.Add("conveniencefee".ToUpper());
                    exclude.Add("approvedamt".ToUpper());
                    exclude.Add("tip".ToUpper());
                    exclude.Add("bal".ToUpper());
                    // userfields is not cleared first in this method, so calling DeSerialize twice
                    // on one reply object without Clear merges both replies' extra fields.
                    Utility.XMLExtractAll(datablock, userfields, exclude);
                }
            }
        }


        public class SendSessionResult
        {
            public string status;
            public string info;

            public SendSessionResult()
            {
                Clear();
            }

            public void Clear()
            {
                status = "";
                info = "";
            }
        }


        public class SendSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public SendSessionResult email_result;
            public SendSessionResult sms_result;

            public string senddata;
            public string recvdata;

            public SendSessionReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                // The result objects are created only by DeSerialize, so they are null until a
                // successful reply is parsed. The null checks let Clear run on a fresh reply.
                if (email_result != null) email_result.Clear();
                if (sms_result != null) sms_result.Clear();
                senddata = ""; recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                string datablock = Utility.XMLExtract(xml, "email_result");
                string datablock2 = Utility.XMLExtract(xml, "sms_result");
                // Fresh result objects are built on every parse. If a result block is missing, its
                // status and info come from searching an empty block.
                email_result = new SendSessionResult();
                email_result.status = Utility.XMLExtract(datablock, "status");
                email_result.info = Utility.XMLExtract(datablock, "info");
                sms_result = new SendSessionResult();
                sms_result.status = Utility.XMLExtract(datablock2, "status");
                sms_result.info = Utility.XMLExtract(datablock2, "info");
            }
        }


        public class Session
        {
            public string sessionid;
            public string date;
            public string formid;
            public string formname;
            public int clientid;
            public int siteid;
            public string sitename;
            public int priceid;
            public string transtype;
            public string first6;
            public string last4;
            public string approved;
            public string amount;
            public string approvedamt;
            public string reason;
            public int gateid;
            public string authcode;
            public string avsreply;
            public string cvv2reply;
            public string cancelled;
            public string completed;
            public string processortoken;
            public string decline_count;
            public string template_flag;

            public Session()
            {
                sessionid = "";
                date = "";
                formid = "";
                formname = "";
                clientid = 0;
                siteid = 0;
                sitename = "";
                priceid = 0;
                transtype = "";
                first6 = "";
                last4 = "";
                approved = "";
                amount = "";
                approvedamt = "";
                reason = "";
                gateid = 0;
                authcode = "";
                avsreply = "";
                cvv2reply = "";
                cancelled = "";
                completed = "";
                processortoken = "";
                decline_count = "";
                template_flag = "";
            }

        }

        public class SearchSessionsReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string _Sessions;
            public List<Session> sessions;

            public string senddata;
            public string recvdata;

            public SearchSessionsReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                _Sessions = "";
                sessions = new List<Session>();
                senddata = ""; recvdata = "";
            }

            public string Sessions
            {
                get { return _Sessions; }
                set
                {
                    _Sessions = value;
                    sessions = new List<Session>();
                    // Any exception stops parsing and is swallowed, so the list keeps whatever
                    // sessions were added before the failure and no error reaches the caller.
                    try
                    {
                        string xmlupper = (_Sessions ?? "").ToUpper();
                        string xmlraw = _Sessions ?? "";
                        // Each pass handles one session block. Text after the last closing tag is
                        // ignored, and an empty or null Sessions string yields an empty list.
                        while (xmlupper.Contains("</SESSION>"))
                        {
                            // Cuts the buffer through the first closing tag; the tag is matched in
                            // the upper-cased copy so any letter case is found, but the cut is
                            // taken from the raw copy so values keep their case. The 10 is the
                            // length of "</SESSION>", so a block such as
                            // "<session><sessionid>7</sessionid></session>" is cut with its
                            // closing tag included.
                            string xml = xmlraw.Substring(0, xmlupper.IndexOf("</SESSION>") + 10);
                            // Both copies lose the same number of characters, so their positions
                            // stay aligned for the next search. Upper-casing with the current
                            // culture can change the length of some strings, which would break
                            // that alignment.
                            xmlupper = xmlupper.Remove(0, xml.Length);
                            xmlraw = xmlraw.Remove(0, xml.Length);
                            Session e = new Session();
                            e.sessionid = Utility.XMLExtract(xml, "sessionid");
                            e.date = Utility.XMLExtract(xml, "date");
                            e.formid = Utility.XMLExtract(xml, "formid");
                            e.formname = Utility.XMLExtract(xml, "formname");
                            e.clientid = Utility.XMLExtractI(xml, "clientid");
                            e.siteid = Utility.XMLExtractI(xml, "siteid");
                            e.sitename = Utility.XMLExtract(xml, "sitename");
                            e.priceid = Utility.XMLExtractI(xml, "priceid");
                            e.transtype = Utility.XMLExtract(xml, "transtype");
                            e.first6 = Utility.XMLExtract(xml, "first6");
                            e.last4 = Utility.XMLExtract(xml, "last4");
                            e.approved = Utility.XMLExtract(xml, "approved");
                            e.amount = Utility.XMLExtract(xml, "amount");
                            e.approvedamt = Utility.XMLExtract(xml, "approvedamt");
                            e.reason = Utility.XMLExtract(xml, "reason");
                            e.gateid = Utility.XMLExtractI(xml, "gateid");
                            e.authcode = Utility.XMLExtract(xml, "authcode");
                            e.avsreply = Utility.XMLExtract(xml, "avsreply");
                            e.cvv2reply = Utility.XMLExtract(xml, "cvv2reply");
                            e.cancelled = Utility.XMLExtract(xml, "cancelled");
                            e.completed = Utility.XMLExtract(xml, "completed");
                            e.processortoken = Utility.XMLExtract(xml, "processortoken");
                            e.decline_count = Utility.XMLExtract(xml, "decline_count");
                            e.template_flag = Utility.XMLExtract(xml, "template_flag");
                            sessions.Add(e);
                        }
                    }
                    catch { }
                }
            }


            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                // Routes through the property setter so the session list gets parsed as well;
                // assigning _Sessions here would leave the list empty.
                Sessions = Utility.XMLExtract(xml, "Sessions");
            }
        }


        public class CancelSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;

            public string senddata;
            public string recvdata;

            public CancelSessionReply()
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
                senddata = ""; recvdata = "";
            }

            /// <summary>
            /// datablock is kept as raw XML for the caller to read and is not parsed further.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                datablock = Utility.XMLExtract(xml, "datablock");

            }
        }

        public class DestroySessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;

            public string senddata;
            public string recvdata;

            public DestroySessionReply()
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
                senddata = ""; recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                datablock = Utility.XMLExtract(xml, "datablock");

            }
        }

        public class GetSessionFieldsReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string _Fields;
            public Dictionary<string, string> fields;

            public string senddata;
            public string recvdata;

            public GetSessionFieldsReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                _Fields = "";
                fields = new Dictionary<string, string>();
                senddata = ""; recvdata = "";
            }

            public string Fields
            {
                get { return _Fields; }
                // Setting the raw XML always replaces the parsed dictionary, so the two stay in
                // step.
                set
                {
                    _Fields = value;
                    fields = new Dictionary<string, string>();
                    // A failure anywhere leaves fields partly filled rather than raising an error.
                    try
                    {
                        string xmlupper = (_Fields ?? "").ToUpper();
                        string xmlraw = _Fields ?? "";
                        while (xmlupper.Contains("</FIELD>"))
                        {
                            // Same split as in the session parser. The 8 is the length of
                            // "</FIELD>", so each slice ends just after its own closing tag.
                            string xml = xmlraw.Substring(0, xmlupper.IndexOf("</FIELD>") + 8);
                            xmlupper = xmlupper.Remove(0, xml.Length);
                            xmlraw = xmlraw.Remove(0, xml.Length);
                            string fieldname = Utility.XMLExtract(xml, "fieldname");
                            string fieldvalue = Utility.XMLExtract(xml, "fieldvalue");
                            // Dictionary.Add throws on a repeated field name. The catch below then
                            // ends parsing, so fields after the first duplicate are dropped
                            // silently.
                            fields.Add(fieldname, fieldvalue);
                        }
                    }
                    catch { }
                }
            }


            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                // Uses the Fields setter so the dictionary is filled, not just the raw string.
                Fields = Utility.XMLExtract(xml, "fields");
            }
        }


        public class SpawnSessionReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string sessionid;

            public string senddata;
            public string recvdata;

            public SpawnSessionReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                sessionid = "";
                senddata = ""; recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                sessionid = Utility.XMLExtract(xml, "sessionid");
            }
        }

    }
}
