// Stand-in for the payment gateway that 019 TaldeTo (transact, reports, images, login) and
// 024 VelriDor (recurring billing) post to, and the host of the remote-pinpad relay stand-in.
// It answers on 127.0.0.1 only, keeps in memory what it is sent and builds each reply from the
// request and that store. Users, clients, sites and card BIN kinds come from gateway-data.xml.
//
// Rules:
// - Every call signs in with username and password of a user in the data file; a client or site
//   that is not the user's is refused. Refusals and bad requests are <response>ERROR</response>
//   with no gateid. A chip card's number is read from tag 5A of emvtags.
// - SALE, AUTH, FORCE, CREDIT, CASHADVANCE (counted as a sale) and OFFLINE (a check sale taken offline) get a new gateid; a check BALANCE with a reportdate counts and nets that day's checks of the site. A card or account number ending in 0002 is
//   declined (approved N, response ERROR with its gateid); an amount over 9999.99 is declined; a card whose BIN kind is Business
//   is approved B, any other approval is Y. FORCE needs an authcode. A Gift card is charged
//   against the balance that ACTIVATE, CREDIT (also sent as CREDIT/ADD) or REPLACE loaded (REDEEM spends it, DEACTIVATE empties
//   it, BALANCE reads it), partially when allow_partial is Yes. VOID, UPDATE and TIPEDIT (a new tip, the amount moving with it) find the earlier gateid of the same client; a void marks it voided.
// - A site's surcharge applies to Credit and Business cards when the site has surcharge_active;
//   its convenience fee when it has conveniencefee_enabled.
// - Transactions go into the open batch of their site; CloseBatch closes it.
// - A receipt shows the check-in and check-out that a lodging sale sent among its industry specifics.
// - A transaction sent with no clerkname is recorded under the signed-in user's name; a search's
//   server element matches it.
// - A new active recurring schedule whose start month is not in the future is billed once at once
//   (the gateway's nightly run) on the card or check of its ticket.
// - An unknown path gets HTTP 404 with a plain text body.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace GatewayServer
{
    public partial class Gateway : IDisposable
    {
        private HttpListener listener;
        private Thread thread;
        private readonly XElement data;

        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port;

        public Gateway(string dataFile = null)
        {
            // CodeBase names the assembly's own folder even when a test runner runs a shadow copy of it.
            data = XElement.Load(dataFile ?? Path.Combine(Path.GetDirectoryName(new Uri(typeof(Gateway).Assembly.CodeBase).LocalPath), "gateway-data.xml"));
        }

        /// <summary>Starts listening on 127.0.0.1; port 0 takes a free one.</summary>
        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        public void Dispose() => Stop();

        private void Listen()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        private class Answer
        {
            public int Status = 200;
            public string ContentType = "text/xml; charset=utf-8";
            public byte[] Body;
        }

        private void Serve(HttpListenerContext ctx)
        {
            Answer a;
            try
            {
                string body;
                using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                a = Dispatch(ctx.Request.Url.AbsolutePath, body);
            }
            catch (Exception ex)
            {
                a = new Answer { Status = 500, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(ex.Message) };
            }
            try
            {
                ctx.Response.StatusCode = a.Status;
                ctx.Response.ContentType = a.ContentType;
                ctx.Response.ContentLength64 = a.Body.Length;
                ctx.Response.OutputStream.Write(a.Body, 0, a.Body.Length);
                ctx.Response.Close();
            }
            catch { }
        }

        private static Answer Text(string s, int status = 200, string type = "text/xml; charset=utf-8") =>
            new Answer { Status = status, ContentType = type, Body = Encoding.UTF8.GetBytes(s) };

        private Answer Dispatch(string path, string body)
        {
            // The remote-pinpad relay's calls are answered by Relay.cs.
            if (path.IndexOf("wsdevice.asmx", StringComparison.OrdinalIgnoreCase) >= 0)
                return Text(Relay.Handle(path, body, this));

            string name = path.ToLowerInvariant();
            // The recurring calls post "XMLRecur...=" followed by raw XML that is not urlencoded.
            bool raw = body.StartsWith("XMLRecur", StringComparison.Ordinal);
            NameValueCollection form = raw ? new NameValueCollection() : HttpUtility.ParseQueryString(body);
            string xml = raw ? body.Substring(body.IndexOf('=') + 1) : "";

            lock (this)
            {
                switch (name)
                {
                    case "/wswebservices/transact.asmx/processtransaction": return Text(ProcessTransaction(path, form));
                    case "/wswebservices/transact.asmx/closebatch": return Text(CloseBatch(path, form));
                    case "/soft/processtransactioncompletion.asp": return Text(Completion(path, form));
                    case "/soft/getsurcharge.asp": return Text(Surcharge(path, form));
                    case "/soft/getconveniencefee.asp": return Text(ConvenienceFee(path, form));
                    case "/soft/getbincount.asp": return Text(BinCount(path, form));
                    case "/soft/gethealthcard.asp": return Text(HealthCard(path, form));
                    case "/wswebservices/reports.asmx/searchtransactions5": return Text(Search(path, form));
                    case "/wswebservices/reports.asmx/gettransactiondetails4": return Text(Details(path, form));
                    case "/wswebservices/reports.asmx/getopenbatch2": return Text(OpenBatch(path, form));
                    case "/wswebservices/reports.asmx/getopenauths2": return Text(OpenAuths(path, form));
                    case "/wswebservices/reports.asmx/getclosedbatchtransactions2": return Text(ClosedBatchTransactions(path, form));
                    case "/wswebservices/reports.asmx/getbatchhistory2": return Text(BatchHistory(path, form, "Batches", "BatchRecord"));
                    case "/wswebservices/reports.asmx/getsettledbatchhistory": return Text(BatchHistory(path, form, "SettledBatches", "SettledBatchRecord"));
                    case "/wswebservices/reports.asmx/getbatchsummary2": return Text(BatchSummary(path, form));
                    case "/wswebservices/reports.asmx/getdailysummary": return Text(DailySummary(path, form));
                    case "/wswebservices/login.asmx/getusersettings2": return Text(UserSettings(path, form));
                    case "/wswebservices/login.asmx/getuserclients": return Text(UserClients(path, form));
                    case "/wswebservices/login.asmx/getuserclientsite3": return Text(UserClientSite(path, form));
                    case "/wswebservices/images.asmx/uploadsignature": case "/wswebservices/images.asmx/uploadreceipt": case "/wswebservices/images.asmx/uploadcheck":
                        return Text(Upload(path, name.Substring(name.LastIndexOf('/') + 7), form));
                    case "/wswebservices/images.asmx/downloadsignature": case "/wswebservices/images.asmx/downloadreceipt": case "/wswebservices/images.asmx/downloadcheck":
                        return Text(Download(path, name.Substring(name.LastIndexOf('/') + 9), form));
                    case "/wswebservices/getsignatureimage.ashx": return SignatureImage(form);
                    case "/wswebservices/getreceiptimage.ashx": return ReceiptImage(form);
                    case "/wswebservices/getreceipt.asp": return ReceiptText(form);
                    case "/wswebservices/sendreceipt.asp": return Text(SendReceipt(path, form));
                    case "/recurring/recurring.asmx/getrecurring": return Text(GetRecurring(path, xml, false, false));
                    case "/recurring/recurring.asmx/getrecurringall": return Text(GetRecurring(path, xml, true, false));
                    case "/recurring/recurring.asmx/getsinglerecurringrecord": return Text(GetRecurring(path, xml, true, true));
                    case "/recurring/recurring.asmx/getrecurtrans": return Text(GetRecurTrans(path, xml, false));
                    case "/recurring/recurring.asmx/getrecurchecktrans": return Text(GetRecurTrans(path, xml, true));
                    case "/recurring/recurring.asmx/postrecurring": return Text(PostRecurring(path, xml));
                }
            }
            return Text("No service at " + path, 404, "text/plain; charset=utf-8");
        }

        #region Replies and request values

        public static string Xml(string tag, object value) =>
            "<" + tag + ">" + SecurityElement.Escape(Convert.ToString(value, CultureInfo.InvariantCulture) ?? "") + "</" + tag + ">";

        public static string Reply(string response, string code, string description, string url, string datablock) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><reply>" + Xml("response", response) + Xml("responsecode", code) +
            Xml("description", description) + Xml("responseurl", url) + "<datablock>" + datablock + "</datablock></reply>";

        private static string Ok(string path, string datablock, string description = "OK") => Reply("SUCCESS", "0", description, path, datablock);

        private static string Error(string path, string description) => Reply("ERROR", "1", description, path, "");

        /// <summary>The text of the first element of that name in an XML fragment, "" when absent.</summary>
        private static string Tag(string xml, string tag)
        {
            string up = xml.ToUpperInvariant();
            int s = up.IndexOf("<" + tag.ToUpperInvariant() + ">");
            if (s < 0) return "";
            s += tag.Length + 2;
            int e = up.IndexOf("</" + tag.ToUpperInvariant() + ">", s);
            return e < 0 ? "" : WebUtility.HtmlDecode(xml.Substring(s, e - s).Trim());
        }

        private static string Field(NameValueCollection form, string key) => (form[key] ?? "").Trim();

        private static int ToInt(string s) => int.TryParse(s, out int v) ? v : 0;

        private static decimal ToDecimal(string s) => decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal v) ? v : 0m;

        private static string Money(decimal d) => d.ToString("0.00", CultureInfo.InvariantCulture);

        private static bool Yes(string s) => "|Y|YES|T|TRUE|1|".Contains("|" + (s ?? "").Trim().ToUpperInvariant() + "|") && (s ?? "").Trim().Length > 0;

        private static DateTime? Date(string s) =>
            DateTime.TryParseExact(s, new[] { "MM/dd/yy", "MM/dd/yyyy", "M/d/yy", "M/d/yyyy", "yyyy-MM-dd", "MM/dd/yyyy HH:mm:ss" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : null;

        #endregion

        #region Sign-in data

        private XElement User(string username, string password) =>
            data.Elements("user").FirstOrDefault(u => string.Equals((string)u.Attribute("username"), username, StringComparison.OrdinalIgnoreCase)
                                                   && (string)u.Attribute("password") == password);

        private XElement User(NameValueCollection form) => User(Field(form, "username"), Field(form, "password"));

        private IEnumerable<XElement> Clients(XElement user) =>
            data.Elements("client").Where(c => ((string)user.Attribute("clients") ?? "").Split(',').Contains((string)c.Attribute("clientid")));

        private IEnumerable<XElement> Sites(XElement user) => Clients(user).SelectMany(c => c.Elements("site"));

        private XElement Site(XElement user, int siteid) => Sites(user).FirstOrDefault(s => (int)s.Attribute("siteid") == siteid);

        private static string Attr(XElement e, string name) => e == null ? "" : ((string)e.Attribute(name) ?? "");

        /// <summary>Kind of a card by the longest matching BIN prefix of the data file: Credit when none matches.</summary>
        private string Kind(string pan) =>
            data.Elements("bin").Where(b => pan.Length > 0 && pan.StartsWith((string)b.Attribute("prefix")))
                .OrderByDescending(b => ((string)b.Attribute("prefix")).Length).Select(b => (string)b.Attribute("kind")).FirstOrDefault() ?? "Credit";

        private IEnumerable<string> Kinds(string pan) =>
            data.Elements("bin").Where(b => pan.Length > 0 && pan.StartsWith((string)b.Attribute("prefix"))).Select(b => (string)b.Attribute("kind"));

        #endregion
    }
}
