// Stand-in for the gateway's transaction services (transact.asmx, the card-level .asp calls) and
// its reports (reports.asmx): see the rules at the top of Gateway.cs.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace GatewayServer
{
    public partial class Gateway
    {
        private class Row : Dictionary<string, string>
        {
            public Row() : base(StringComparer.OrdinalIgnoreCase) { }
            public string Value(string key) => TryGetValue(key, out string v) ? v ?? "" : "";
        }

        /// <summary>
        /// The transactions, batches, gift balances and card and check ids live only in these
        /// in-memory collections of this stub. They start empty on each run and are lost when the
        /// process ends, unlike a real gateway, which keeps its transaction and batch records for
        /// later reports.
        /// </summary>
        private readonly List<Row> transactions = new List<Row>();
        private readonly List<Row> closedBatches = new List<Row>();
        private readonly Dictionary<int, int> openBatch = new Dictionary<int, int>();
        private readonly Dictionary<string, decimal> giftBalances = new Dictionary<string, decimal>();
        private readonly Dictionary<string, string> cardIds = new Dictionary<string, string>();
        private readonly Dictionary<string, string> checkIds = new Dictionary<string, string>();
        private int nextGateId = 100001;

        /// <summary>Tags of a transaction row in reports, in order.</summary>
        private static readonly string[] RowTags =
        {
            "gateid", "transactiondate", "transtype", "processor", "siteid", "batchno", "approved", "cardtype", "cardpresent", "proc_code",
            "cardid", "cardnumber", "amount", "authcode", "cvv2reply", "avsreply", "checkid", "checkno", "routeno", "accountnumber",
            "trackindicator", "voided", "requestingip", "remoteip", "firstname", "lastname", "address", "city", "state", "zip", "country",
            "phone", "email", "proc_response", "clerkname", "po", "salestax", "salestaxtype", "tip", "clienttransref", "giftbalance",
            "cashback", "surcharge", "conveniencefee", "checktype", "statecode", "company", "comment", "merchantdescriptor",
            "merchantdescriptorcity", "merchantdescriptorstate", "recurid"
        };

        private static string RowXml(Row t, string element) =>
            "<" + element + ">" + string.Concat(RowTags.Select(tag => Xml(tag, t.Value(tag)))) + "</" + element + ">";

        private static string Mask(string number) => number.Length <= 4 ? number : new string('*', number.Length - 4) + number.Substring(number.Length - 4);

        private static string CardType(string pan) =>
            pan.StartsWith("4") ? "VISA" : pan.StartsWith("5") || pan.StartsWith("2") ? "MC" : pan.StartsWith("34") || pan.StartsWith("37") ? "AMEX" :
            pan.StartsWith("36") || pan.StartsWith("38") ? "DINERS" : pan.StartsWith("35") ? "JCB" : pan.StartsWith("6") ? "DISC" : "";

        /// <summary>The card number from cardnumber, else from track data, else from an earlier card token.</summary>
        private string Pan(string cardnumber, string trackdata, string token = "")
        {
            string pan = Regex.Replace(cardnumber ?? "", "[^0-9]", "");
            if (pan.Length == 0) pan = Regex.Match(trackdata ?? "", "[0-9]{13,19}").Value;
            if (pan.Length == 0 && token.Length > 0) pan = cardIds.Where(c => "TK" + c.Value == token).Select(c => c.Key).FirstOrDefault() ?? "";
            return pan;
        }

        private static string Id(Dictionary<string, string> ids, string key)
        {
            if (!ids.TryGetValue(key, out string id)) ids[key] = id = (ids.Count + 501).ToString();
            return id;
        }

        private IEnumerable<Row> Visible(XElement user)
        {
            var clients = Clients(user).Select(c => (string)c.Attribute("clientid")).ToList();
            return transactions.Where(t => clients.Contains(t.Value("clientid")));
        }

        private Row Find(XElement user, int gateid) => Visible(user).FirstOrDefault(t => t.Value("gateid") == gateid.ToString());

        private static bool Counted(Row t) => (t.Value("approved") == "Y" || t.Value("approved") == "B") && t.Value("voided") != "Yes";

        private static decimal Net(IEnumerable<Row> rows) =>
            rows.Where(Counted).Sum(t => t.Value("transtype") == "SALE" || t.Value("transtype") == "FORCE" || t.Value("transtype") == "CASHADVANCE" ? ToDecimal(t.Value("amount")) : t.Value("transtype") == "CREDIT" ? -ToDecimal(t.Value("amount")) : 0m);

        private int OpenBatchNo(int siteid) => openBatch.TryGetValue(siteid, out int b) ? b : openBatch[siteid] = 1;

        #region transact.asmx

        private string ProcessTransaction(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            string req = Field(form, "XMLData");
            int siteid = ToInt(Tag(req, "siteid"));
            XElement site = Site(user, siteid > 0 ? siteid : ToInt(Attr(user, "defaultsiteid")));
            if (site == null) return Error(path, "Site " + siteid + " is not available to this user");
            string clientid = Attr(site.Parent, "clientid");
            if (ToInt(Tag(req, "clientid")) > 0 && Tag(req, "clientid") != clientid) return Error(path, "Client " + Tag(req, "clientid") + " is not the site's client");
            return Transact(path, user, site, req);
        }

        /// <summary>Runs one transaction request (the XML of a request element) for a site; also used by the recurring run.</summary>
        private string Transact(string path, XElement user, XElement site, string req)
        {
            string type = Tag(req, "transtype").ToUpperInvariant();
            if (type == "") type = "SALE";
            if (type == "RETURN" || type == "REFUND" || type == "CREDIT/ADD") type = "CREDIT";
            if (!new[] { "SALE", "AUTH", "FORCE", "CREDIT", "VOID", "UPDATE", "BALANCE", "ACTIVATE", "CASHADVANCE", "DEACTIVATE", "REDEEM", "REPLACE", "TIPEDIT", "OFFLINE" }.Contains(type)) return Error(path, "Unknown transtype " + type);

            int gateid = ToInt(Tag(req, "gateid"));
            Row orig = gateid > 0 ? Find(user, gateid) : null;
            if ((type == "VOID" || type == "UPDATE" || type == "TIPEDIT") && orig == null) return Error(path, "Transaction " + gateid + " not found");
            if (orig != null && orig.Value("siteid") != Attr(site, "siteid")) return Error(path, "Transaction " + gateid + " belongs to another site");

            if (type == "TIPEDIT")
            {
                // Only the tip changes; the amount charged moves with it.
                decimal tip = ToDecimal(Tag(req, "gratuity"));
                orig["amount"] = Money(ToDecimal(orig.Value("amount")) - ToDecimal(orig.Value("tip")) + tip);
                orig["tip"] = Money(tip);
                return Ok(path, Xml("gateid", orig.Value("gateid")) + Xml("approved", orig.Value("approved")) + Xml("authcode", orig.Value("authcode")) + Xml("approvedamt", orig.Value("amount")));
            }
            if (type == "UPDATE")
            {
                foreach (string tag in new[] { "amount", "salestax", "salestaxtype", "po", "surcharge", "conveniencefee", "comment", "company" })
                    if (Tag(req, tag) != "") orig[tag] = Tag(req, tag);
                if (Tag(req, "gratuity") != "") orig["tip"] = Tag(req, "gratuity");
                if (Tag(req, "client_transref") != "") orig["clienttransref"] = Tag(req, "client_transref");
                return Ok(path, Xml("gateid", orig.Value("gateid")) + Xml("approved", orig.Value("approved")) + Xml("authcode", orig.Value("authcode")) + Xml("approvedamt", orig.Value("amount")));
            }
            if (type == "VOID" && orig.Value("voided") == "Yes") return Error(path, "Transaction " + gateid + " is already voided");

            // The processor is fixed as STANDIN for every row here, whereas a real gateway reports
            // the processor that the site's transactions are routed to.
            var t = new Row { ["transtype"] = type, ["siteid"] = Attr(site, "siteid"), ["clientid"] = Attr(site.Parent, "clientid"), ["processor"] = "STANDIN" };
            string[] copied = { "firstname", "lastname", "address", "city", "state", "zip", "country", "phone", "email", "clerkname", "po", "salestax",
                                "salestaxtype", "cashback", "surcharge", "conveniencefee", "checktype", "statecode", "company", "comment", "cardpresent", "recurid", "achcode" };
            foreach (string tag in copied) t[tag] = Tag(req, tag);
            // A lodging sale's stay, sent among its industry specifics, for its receipt.
            foreach (string end in new[] { "CheckIn", "CheckOut" })
                foreach (string part in new[] { "Month", "Day", "Year", "Hour", "Minute", "AMPM" }) t[end + part] = Tag(req, end + part);
            if (t.Value("clerkname") == "") t["clerkname"] = Attr(user, "username");
            t["firstname"] = Tag(req, "first_name");
            t["lastname"] = Tag(req, "last_name");
            t["tip"] = Money(ToDecimal(Tag(req, "gratuity")));
            t["clienttransref"] = Tag(req, "client_transref");
            t["requestingip"] = Tag(req, "clientip");
            // A loyalty card (industry cardtype LC) keeps points in the gift balance.
            t["_loyalty"] = Tag(req, "cardtype") == "LC" ? "Yes" : "";

            string pan = Pan(Tag(req, "cardnumber"), Tag(req, "trackdata"), Tag(req, "processor_token"));
            string account = Tag(req, "accountno");
            if (pan == "") pan = EmvPan(Tag(req, "emvtags"));
            if (pan == "" && account == "" && orig != null) { pan = orig.Value("_pan"); account = orig.Value("_account"); }
            var track1 = Regex.Match(Tag(req, "trackdata"), @"\^([^/^]*)/([^^]*)\^");
            if (track1.Success && t.Value("lastname") == "") { t["lastname"] = track1.Groups[1].Value.Trim(); t["firstname"] = track1.Groups[2].Value.Trim(); }
            if (orig != null && t.Value("lastname") == "") { t["firstname"] = orig.Value("firstname"); t["lastname"] = orig.Value("lastname"); }
            // A check BALANCE (ECC) names no account but a report day (its reportdate, CCYYMMDD): the site's checks
            // of that day are counted and netted into the messages of its ECCresponse.
            string reportdate = Tag(req, "reportdate");
            if (type == "BALANCE" && pan == "" && account == "" && reportdate.Length == 8)
            {
                var day = transactions.Where(r => r.Value("siteid") == Attr(site, "siteid") && r.Value("cardtype") == "CHECK" && r.Value("transactiondate").StartsWith(reportdate.Substring(4, 2) + "/" + reportdate.Substring(6, 2) + "/" + reportdate.Substring(0, 4))).ToList();
                return Ok(path, "<ECCresponse>" + Xml("message1", day.Count + " checks") + Xml("message2", "Net " + Money(Net(day))) + Xml("message3", "Site " + Attr(site, "siteid")) + "</ECCresponse>");
            }
            if (pan == "" && account == "") return Error(path, "No card or account data");

            string kind = pan != "" ? Kind(pan) : "Check";
            if (pan != "")
            {
                t["_pan"] = pan; t["cardnumber"] = Mask(pan); t["cardtype"] = kind == "Gift" ? "GIFT" : CardType(pan);
                t["cardid"] = Id(cardIds, pan); t["trackindicator"] = Tag(req, "trackdata") != "" ? "Y" : "N";
            }
            else
            {
                t["_account"] = account; t["accountnumber"] = Mask(account); t["routeno"] = Tag(req, "routeno");
                t["checkno"] = Tag(req, "checkno"); t["checkid"] = Id(checkIds, account); t["cardtype"] = "CHECK";
            }

            decimal amount = type == "VOID" ? ToDecimal(orig.Value("amount")) : ToDecimal(Tag(req, "amount"));
            if (type != "BALANCE" && type != "DEACTIVATE" && amount <= 0) return Error(path, "Invalid amount");
            if (type == "FORCE" && Tag(req, "authcode") == "" && orig == null) return Error(path, "A FORCE needs an authcode");
            if (new[] { "BALANCE", "ACTIVATE", "DEACTIVATE", "REDEEM", "REPLACE" }.Contains(type) && kind != "Gift") return Error(path, "Not a gift card");

            int id = nextGateId++;
            t["gateid"] = id.ToString();
            t["transactiondate"] = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            t["batchno"] = OpenBatchNo(ToInt(t["siteid"])).ToString();
            t["amount"] = Money(amount);

            string approved = kind == "Business" ? "B" : "Y", message = "APPROVED";
            decimal approvedAmt = amount;
            string number = pan != "" ? pan : account;
            // The outcome is decided here without any card processor or issuer. A number ending
            // 0002 is declined, an amount over 9999.99 is refused with EXCEEDS LIMIT, and every
            // other request, and every VOID, is approved. A real gateway instead passes the
            // request on and returns the processor's decision.
            if (type == "VOID") { }
            else if (number.EndsWith("0002")) { approved = "N"; message = "DECLINED"; }
            else if (amount > 9999.99m) { approved = "N"; message = "EXCEEDS LIMIT"; }

            string bal = "";
            if (kind == "Gift" && approved != "N")
            {
                giftBalances.TryGetValue(pan, out decimal balance);
                if (type == "ACTIVATE" || type == "CREDIT" || type == "REPLACE") balance += amount;
                else if (type == "DEACTIVATE") balance = 0;
                else if (type == "VOID") balance += orig.Value("transtype") == "CREDIT" || orig.Value("transtype") == "ACTIVATE" ? -amount : amount;
                else if (type == "SALE" || type == "AUTH" || type == "FORCE" || type == "REDEEM")
                {
                    if (balance >= amount) balance -= amount;
                    else if (Yes(Tag(req, "allow_partial")) && balance > 0) { approvedAmt = balance; balance = 0; message = "PARTIAL APPROVAL"; }
                    else { approved = "N"; message = "INSUFFICIENT FUNDS"; }
                }
                if (approved != "N") giftBalances[pan] = balance;
                bal = Money(balance);
                t["giftbalance"] = bal;
            }
            if (type == "BALANCE" || type == "DEACTIVATE") approvedAmt = 0;

            t["approved"] = approved;
            t["proc_response"] = message;
            t["proc_code"] = approved == "N" ? "05" : "00";
            // The authorization code is made up from the gateid: for gateid 100001, id % 100000 is
            // 1, so the code is A00001. A FORCE keeps the authcode it was sent. On a real gateway
            // an approval's code comes from the processor.
            t["authcode"] = approved == "N" ? "" : type == "FORCE" && Tag(req, "authcode") != "" ? Tag(req, "authcode") : "A" + (id % 100000).ToString("00000");
            // The CVV2 and AVS answers are not checked against any card data. The CVV2 answer is M
            // whenever a cvv2 was sent, and the AVS answer is Y whenever a zip was sent. A real
            // gateway instead relays the match results it gets back from the processor.
            t["cvv2reply"] = Tag(req, "cvv2") != "" ? "M" : "";
            t["avsreply"] = Tag(req, "zip") != "" ? "Y" : "";
            if (approved != "N") t["amount"] = Money(approvedAmt);
            if (type == "VOID" && approved != "N") orig["voided"] = "Yes";
            if (type == "FORCE" && orig != null) orig["_captured"] = "Yes";
            transactions.Add(t);

            string emv = Tag(req, "emvtags") == "" ? "" : "8A02" + (approved == "N" ? "3035" : "3030");
            string block = Xml("authcode", t["authcode"]) + Xml("approved", approved) + Xml("cvv2reply", t["cvv2reply"]) + Xml("avsreply", t["avsreply"]) +
                           Xml("gateid", id) + Xml("corporatecardindicator", kind == "Business" ? "Y" : "N") + Xml("invoiceno", t["clienttransref"]) +
                           Xml("firstname", t["firstname"]) + Xml("lastname", t["lastname"]) + Xml("cardtype", t["cardtype"]) +
                           Xml("last4", number.Length >= 4 ? number.Substring(number.Length - 4) : number) +
                           Xml("expmonth", Tag(req, "expmonth")) + Xml("expyear", Tag(req, "expyear")) +
                           Xml("processor_token", pan != "" ? "TK" + t["cardid"] : "") + Xml("approvedamt", approved == "N" ? "" : Money(approvedAmt)) +
                           Xml("bal", bal) + Xml("emvreplytags", emv);
            return Reply(approved == "N" ? "ERROR" : "SUCCESS", approved == "N" ? "2" : "0", message, path, block);
        }

        private string CloseBatch(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            XElement site = Site(user, ToInt(Field(form, "siteid")));
            if (site == null) return Error(path, "Site " + Field(form, "siteid") + " is not available to this user");
            int siteid = ToInt(Field(form, "siteid")), batchno = OpenBatchNo(siteid);
            if (Field(form, "batchnumber") != "" && ToInt(Field(form, "batchnumber")) != batchno) return Error(path, "Batch " + Field(form, "batchnumber") + " is not the open batch");
            var rows = transactions.Where(t => t.Value("siteid") == siteid.ToString() && t.Value("batchno") == batchno.ToString() && t.Value("_closed") == "").ToList();
            rows.ForEach(t => t["_closed"] = (closedBatches.Count + 1).ToString());
            var counted = rows.Where(t => Counted(t) && (t.Value("transtype") == "SALE" || t.Value("transtype") == "FORCE" || t.Value("transtype") == "CREDIT")).ToList();
            // Every close is accepted with ResponseCode A and no error codes or data, while a real
            // batch settlement through a processor can be rejected.
            var batch = new Row
            {
                ["ID"] = (closedBatches.Count + 1).ToString(), ["BatchDate"] = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                ["MerchantID"] = Attr(site, "merchantid"), ["BatchNumber"] = batchno.ToString(), ["RecordCount"] = counted.Count.ToString(),
                ["Amount"] = Money(Net(rows)), ["SalesCount"] = counted.Count(t => t.Value("transtype") != "CREDIT").ToString(),
                ["SalesAmount"] = Money(Net(counted.Where(t => t.Value("transtype") != "CREDIT"))),
                ["RefundCount"] = counted.Count(t => t.Value("transtype") == "CREDIT").ToString(),
                ["RefundAmount"] = Money(-Net(counted.Where(t => t.Value("transtype") == "CREDIT"))),
                ["ResponseCode"] = "A", ["ResponseText"] = "ACCEPTED", ["ErrorCodes"] = "", ["ErrorData"] = "", ["_siteid"] = siteid.ToString()
            };
            closedBatches.Add(batch);
            openBatch[siteid] = batchno + 1;
            return Ok(path, BatchXml(batch, "BatchRecord"), "Batch " + batchno + " closed");
        }

        private static string BatchXml(Row b, string element) =>
            "<" + element + ">" + string.Concat(b.Where(kv => !kv.Key.StartsWith("_")).Select(kv => Xml(kv.Key, kv.Value))) + "</" + element + ">";

        #endregion

        #region Card-level services

        private string Completion(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            Row t = Find(user, ToInt(Field(form, "gateid")));
            if (t == null) return Error(path, "Transaction " + Field(form, "gateid") + " not found");
            t["_completion"] = Field(form, "emvtags");
            return Ok(path, Xml("gateid", t.Value("gateid")), "Completion recorded");
        }

        /// <summary>The site and card number of a card-level request; null site when refused.</summary>
        private XElement CardRequest(NameValueCollection form, out string pan)
        {
            pan = "";
            XElement user = User(form);
            if (user == null) return null;
            int siteid = ToInt(Field(form, "siteid"));
            XElement site = Site(user, siteid > 0 ? siteid : ToInt(Attr(user, "defaultsiteid")));
            Row earlier = ToInt(Field(form, "gateid")) > 0 ? Find(user, ToInt(Field(form, "gateid"))) : null;
            pan = Pan(Field(form, "cardnumber"), Field(form, "trackdata"));
            if (pan == "") pan = EmvPan(Field(form, "emvtags"));
            if (pan == "" && earlier != null) pan = earlier.Value("_pan");
            return site;
        }

        /// <summary>A chip card's number: tag 5A of the EMV tags, its padding F dropped.</summary>
        private static string EmvPan(string tags)
        {
            var emvPan = Regex.Match(tags, "5A(0[6-9A])([0-9F]+)");
            return emvPan.Success ? emvPan.Groups[2].Value.Substring(0, Math.Min(emvPan.Groups[2].Value.Length, Convert.ToInt32(emvPan.Groups[1].Value, 16) * 2)).TrimEnd('F') : "";
        }

        private string Surcharge(string path, NameValueCollection form)
        {
            XElement site = CardRequest(form, out string pan);
            if (site == null) return Error(path, "Invalid username, password or site");
            decimal amount = ToDecimal(Field(form, "amount"));
            string kind = Kind(pan), type = Field(form, "transtype").ToUpperInvariant();
            bool applies = Yes(Attr(site, "surcharge_active")) && pan != "" && (kind == "Credit" || kind == "Business")
                           && (type == "" || type == "SALE" || type == "AUTH" || type == "FORCE");
            decimal pct = applies ? ToDecimal(CardType(pan) == "AMEX" && Attr(site, "amex_percentage") != "" ? Attr(site, "amex_percentage") : Attr(site, "surcharge_percentage")) : 0m;
            decimal surcharge = Math.Round(amount * pct / 100m, 2, MidpointRounding.AwayFromZero);
            string message = applies ? "A " + Money(pct) + "% surcharge of " + Money(surcharge) + " applies" : "No surcharge applies";
            // amount is the total to charge, the surcharge included.
            return Ok(path, Xml("amount", Money(amount + surcharge)) + Xml("surcharge", Money(surcharge)) + Xml("surcharge_message", message));
        }

        private string ConvenienceFee(string path, NameValueCollection form)
        {
            XElement site = CardRequest(form, out string pan);
            if (site == null) return Error(path, "Invalid username, password or site");
            bool applies = Yes(Attr(site, "conveniencefee_enabled"));
            decimal fee = applies ? ToDecimal(Attr(site, "conveniencefee_amount")) : 0m;
            string label = Attr(site, "conveniencefee_receiptlabel") == "" ? "Convenience Fee:" : Attr(site, "conveniencefee_receiptlabel");
            // amount is the total to charge, the fee included.
            return Ok(path, Xml("amount", Money(ToDecimal(Field(form, "amount")) + fee)) + Xml("conveniencefee", Money(fee)) +
                            Xml("conveniencefee_message", applies ? "A convenience fee of " + Money(fee) + " applies" : "No convenience fee applies") +
                            Xml("conveniencefee_receiptlabel", label));
        }

        private string BinCount(string path, NameValueCollection form)
        {
            XElement site = CardRequest(form, out string pan);
            if (site == null) return Error(path, "Invalid username, password or site");
            if (pan == "") return Error(path, "No card data");
            var kinds = Kinds(pan).DefaultIfEmpty("Credit").ToList();
            string counts = string.Concat(new[] { "Debit", "Check", "Credit", "Prepaid", "Business", "International", "Gift", "EBT", "Health", "WIC" }
                .Select(k => Xml(k + "Count", kinds.Count(x => x == k))));
            return Ok(path, Xml("message", "BIN " + pan.Substring(0, Math.Min(6, pan.Length)) + ": " + string.Join(", ", kinds)) + Xml("NRecords", kinds.Count) + counts);
        }

        private string HealthCard(string path, NameValueCollection form)
        {
            XElement site = CardRequest(form, out string pan);
            if (site == null) return Error(path, "Invalid username, password or site");
            if (pan == "") return Error(path, "No card data");
            bool health = Kinds(pan).Contains("Health");
            return Ok(path, Xml("message", health ? "Health card" : "Not a health card") + Xml("NRecords", Kinds(pan).Count()) + Xml("HealthCard", health ? "Yes" : "No"));
        }

        #endregion

        #region reports.asmx

        /// <summary>Transactions of the user's clients, of one site unless siteid is 0, within the form's dates.</summary>
        private IEnumerable<Row> Ranged(XElement user, NameValueCollection form)
        {
            DateTime start = Date(Field(form, "startdate")) ?? DateTime.MinValue, end = Date(Field(form, "enddate"))?.AddDays(1) ?? DateTime.MaxValue;
            int siteid = ToInt(Field(form, "siteid")), clientid = ToInt(Field(form, "clientid"));
            return Visible(user).Where(t => (siteid == 0 || t.Value("siteid") == siteid.ToString()) && (clientid == 0 || t.Value("clientid") == clientid.ToString()))
                .Where(t => { DateTime d = Date(t.Value("transactiondate")).Value; return d >= start && d < end; });
        }

        private string Search(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            string s = Field(form, "searchxml");
            var rows = Ranged(user, new NameValueCollection(form) { ["siteid"] = Tag(s, "siteid"), ["clientid"] = Tag(s, "clientid") }).Select(Searched);
            // With reverseorder (newest first) a gateid is where a page starts: that ticket and older ones; else it and newer ones.
            bool reverse = Yes(Tag(s, "reverseorder"));
            int from = ToInt(Tag(s, "gateid"));
            if (from > 0) rows = rows.Where(t => reverse ? ToInt(t.Value("gateid")) <= from : ToInt(t.Value("gateid")) >= from);
            if (Tag(s, "paymenttype") != "") rows = rows.Where(t => string.Equals(PaymentType(t), Tag(s, "paymenttype"), StringComparison.OrdinalIgnoreCase));
            foreach (string tag in new[] { "transtype", "approved", "clienttransref", "cardid", "recurid", "state", "zip" })
            {
                string want = Tag(s, tag);
                if (want != "" && want != "0") rows = rows.Where(t => string.Equals(t.Value(tag), want, StringComparison.OrdinalIgnoreCase));
            }
            foreach (string tag in new[] { "firstname", "lastname", "city", "company", "email" })
            {
                string want = Tag(s, tag);
                if (want != "") rows = rows.Where(t => t.Value(tag).IndexOf(want, StringComparison.OrdinalIgnoreCase) >= 0);
            }
            if (Tag(s, "server") != "") rows = rows.Where(t => string.Equals(t.Value("clerkname"), Tag(s, "server"), StringComparison.OrdinalIgnoreCase));
            if (Tag(s, "amount") != "") rows = rows.Where(t => ToDecimal(t.Value("amount")) == ToDecimal(Tag(s, "amount")));
            string digits = Regex.Replace(Tag(s, "cardnumber") + Tag(s, "cardpart"), "[^0-9]", "");
            if (digits.Length >= 4) rows = rows.Where(t => (t.Value("_pan") + t.Value("_account")).EndsWith(digits.Substring(digits.Length - 4)));
            if (Yes(Tag(s, "hide_voids"))) rows = rows.Where(t => t.Value("voided") != "Yes" && t.Value("transtype") != "VOID");
            var list = rows.ToList();
            if (reverse) list.Reverse();
            if (ToInt(Field(form, "maxrecords")) > 0) list = list.Take(ToInt(Field(form, "maxrecords"))).ToList();
            if (Field(form, "recordcountonly") == "true") return Ok(path, "<Transactions>" + Xml("recordcount", list.Count) + "</Transactions>");
            return Ok(path, "<Transactions>" + string.Concat(list.Select(t => RowXml(t, "Transaction"))) + "</Transactions>");
        }

        /// <summary>A copy of the row as a search gives it: a business card's approval (B) as approved Y.</summary>
        private static Row Searched(Row t)
        {
            var row = new Row();
            foreach (var field in t) row[field.Key] = field.Value;
            if (row.Value("approved") == "B") row["approved"] = "Y";
            return row;
        }

        /// <summary>The payment type a search names a row by: Check, Gift, EBT, Loyalty or Credit.</summary>
        private string PaymentType(Row t) =>
            t.Value("cardtype") == "CHECK" ? "Check" : new[] { "Gift", "EBT", "Loyalty" }.FirstOrDefault(k => k == Kind(t.Value("_pan"))) ?? "Credit";

        private string Details(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            Row t = Find(user, ToInt(Field(form, "gateid")));
            return t == null ? Error(path, "Transaction " + Field(form, "gateid") + " not found") : Ok(path, RowXml(t, "Transaction"));
        }

        private string OpenBatch(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null || Site(user, ToInt(Field(form, "siteid"))) == null) return Error(path, "Invalid username, password or site");
            string siteid = Field(form, "siteid"), batchno = OpenBatchNo(ToInt(siteid)).ToString();
            var rows = transactions.Where(t => t.Value("siteid") == siteid && t.Value("batchno") == batchno && t.Value("_closed") == "");
            return Ok(path, "<openbatchreport>" + string.Concat(rows.Select(t => RowXml(t, "BatchTransaction"))) + "</openbatchreport>");
        }

        private string OpenAuths(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            var rows = Ranged(user, form).Where(t => t.Value("transtype") == "AUTH" && Counted(t) && t.Value("_captured") == "");
            return Ok(path, "<openauthreport>" + string.Concat(rows.Select(t => RowXml(t, "BatchTransaction"))) + "</openauthreport>");
        }

        private string ClosedBatchTransactions(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            int siteid = ToInt(Field(form, "siteid"));
            var rows = Visible(user).Where(t => t.Value("_closed") == Field(form, "batchid") && (siteid == 0 || t.Value("siteid") == siteid.ToString()));
            return Ok(path, "<closebatchreport>" + string.Concat(rows.Select(t => RowXml(t, "BatchTransaction"))) + "</closebatchreport>");
        }

        private IEnumerable<Row> Batches(XElement user, NameValueCollection form)
        {
            DateTime start = Date(Field(form, "startdate")) ?? DateTime.MinValue, end = Date(Field(form, "enddate"))?.AddDays(1) ?? DateTime.MaxValue;
            var sites = Sites(user).Select(s => (string)s.Attribute("siteid")).ToList();
            int siteid = ToInt(Field(form, "siteid"));
            return closedBatches.Where(b => sites.Contains(b.Value("_siteid")) && (siteid == 0 || b.Value("_siteid") == siteid.ToString()))
                .Where(b => { DateTime d = Date(b.Value("BatchDate")).Value; return d >= start && d < end && ToInt(b.Value("ID")) > ToInt(Field(form, "previousbatchid")); });
        }

        private string BatchHistory(string path, NameValueCollection form, string list, string element)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            return Ok(path, "<" + list + ">" + string.Concat(Batches(user, form).Select(b => BatchXml(b, element))) + "</" + list + ">");
        }

        private string BatchSummary(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            var b = Batches(user, form).ToList();
            return Ok(path, Xml("batches", b.Count) + Xml("recordcount", b.Sum(x => ToInt(x.Value("RecordCount")))) + Xml("amount", Money(b.Sum(x => ToDecimal(x.Value("Amount"))))));
        }

        private string DailySummary(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            var rows = Ranged(user, form).Where(Counted).ToList();
            Func<Func<Row, bool>, string> net = pick => Money(Net(rows.Where(pick)));
            return Ok(path, Xml("totaltransactions", rows.Count) + Xml("salesamount", Money(Net(rows.Where(t => t.Value("transtype") != "CREDIT")))) +
                Xml("creditamount", Money(-Net(rows.Where(t => t.Value("transtype") == "CREDIT")))) + Xml("netamount", Money(Net(rows))) +
                Xml("netvisa", net(t => t.Value("cardtype") == "VISA")) + Xml("netmastercard", net(t => t.Value("cardtype") == "MC")) +
                Xml("netamex", net(t => t.Value("cardtype") == "AMEX")) + Xml("netdiscover", net(t => t.Value("cardtype") == "DISC")) +
                Xml("netdiners", net(t => t.Value("cardtype") == "DINERS")) + Xml("netjcb", net(t => t.Value("cardtype") == "JCB")) +
                Xml("netpindebit", net(t => Kind(t.Value("_pan")) == "Debit" && t.Value("_pan") != "")) +
                Xml("netpaperchecks", net(t => t.Value("cardtype") == "CHECK" && t.Value("checkno") != "")) +
                Xml("netelectronicchecks", net(t => t.Value("cardtype") == "CHECK" && t.Value("checkno") == "")) +
                Xml("netgiftcards", net(t => t.Value("cardtype") == "GIFT")));
        }

        #endregion
    }
}
