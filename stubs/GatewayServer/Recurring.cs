// Stand-in for the gateway's recurring-billing service (recurring.asmx) that 024 VelriDor calls:
// schedules are kept in memory, and a new active one that has started is billed once at once on
// the card or check of its ticket (the earlier transaction it names).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace GatewayServer
{
    public partial class Gateway
    {
        private readonly List<Row> schedules = new List<Row>();
        private int nextRecurId = 3001;

        private static readonly string[] ScheduleTags =
        {
            "recurid", "clientid", "siteid", "priceid", "ticket", "rebillamt", "cardnumber", "expdate", "firstname", "lastname", "clientip",
            "rebillcycle", "rebillmonth", "rebillday", "rebillcount", "amtcharged", "active", "invoice", "lastbillingdate", "lastrecurdate",
            "cardid", "amountowed", "nextbillingdate", "attempts", "deactivatereason", "expiredate", "lastresult", "numofpayments",
            "startmmyy", "setupdate", "checkid", "email", "CouponBalance"
        };

        /// <summary>The signed-in user of a recurring request, null when refused (also for a client not the user's).</summary>
        private XElement RecurUser(string xml)
        {
            XElement user = User(Tag(xml, "username"), Tag(xml, "password"));
            int clientid = ToInt(Tag(xml, "clientid"));
            return user != null && (clientid == 0 || Clients(user).Any(c => (int)c.Attribute("clientid") == clientid)) ? user : null;
        }

        private IEnumerable<Row> Mine(XElement user, string xml, IEnumerable<Row> rows)
        {
            var clients = Clients(user).Select(c => (string)c.Attribute("clientid")).ToList();
            int clientid = ToInt(Tag(xml, "clientid")), siteid = ToInt(Tag(xml, "siteid"));
            return rows.Where(r => clients.Contains(r.Value("clientid")) && (clientid == 0 || r.Value("clientid") == clientid.ToString())
                                   && (siteid == 0 || r.Value("siteid") == siteid.ToString()));
        }

        private string PostRecurring(string path, string xml)
        {
            XElement user = RecurUser(xml);
            if (user == null) return Error(path, "Invalid username, password or client");
            Row s;
            int recurid = ToInt(Tag(xml, "recurid"));
            if (recurid > 0)
            {
                s = Mine(user, "", schedules).FirstOrDefault(r => r.Value("recurid") == recurid.ToString());
                if (s == null) return Error(path, "Recurring record " + recurid + " not found");
            }
            else
            {
                Row ticket = Find(user, ToInt(Tag(xml, "ticket")));
                if (ticket == null) return Error(path, "Ticket " + Tag(xml, "ticket") + " not found");
                s = new Row
                {
                    ["recurid"] = (nextRecurId++).ToString(), ["clientid"] = ticket.Value("clientid"), ["siteid"] = ticket.Value("siteid"), ["ticket"] = ticket.Value("gateid"),
                    ["cardnumber"] = ticket.Value("cardnumber") + ticket.Value("accountnumber"), ["cardid"] = ticket.Value("cardid"), ["checkid"] = ticket.Value("checkid"),
                    ["firstname"] = ticket.Value("firstname"), ["lastname"] = ticket.Value("lastname"), ["amtcharged"] = "0.00", ["attempts"] = "0",
                    ["rebillcount"] = "0", ["CouponBalance"] = "0.00", ["setupdate"] = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
                };
            }
            foreach (string tag in new[] { "priceid", "rebillamt", "numofpayments", "expdate", "active", "clientip", "rebillcycle", "rebillmonth", "rebillday", "invoice", "email", "rebillcount" })
                if (Tag(xml, tag) != "") s[tag] = Tag(xml, tag);
            if (Tag(xml, "startmonthyear") != "") s["startmmyy"] = Tag(xml, "startmonthyear");
            if (ToDecimal(s.Value("rebillamt")) <= 0) return Error(path, "Invalid rebill amount");
            s["amountowed"] = ToInt(s.Value("numofpayments")) > 0 ? Money(ToDecimal(s.Value("rebillamt")) * ToInt(s.Value("numofpayments")) - ToDecimal(s.Value("amtcharged"))) : "";
            if (recurid == 0)
            {
                schedules.Add(s);
                string mmyy = s.Value("startmmyy");
                bool started = mmyy.Length != 4 || new DateTime(2000 + ToInt(mmyy.Substring(2)), Math.Max(1, Math.Min(12, ToInt(mmyy.Substring(0, 2)))), 1) <= DateTime.Today;
                if (Yes(s.Value("active")) && started) Bill(user, s);
            }
            return Ok(path, RecurXml(s), "Recurring record " + s.Value("recurid") + " saved");
        }

        /// <summary>One billing of a schedule: a SALE of its rebill amount on its ticket's card or check.</summary>
        private void Bill(XElement user, Row s)
        {
            XElement site = Sites(user).First(x => Attr(x, "siteid") == s.Value("siteid"));
            string reply = Transact("", user, site, Xml("transtype", "SALE") + Xml("amount", s.Value("rebillamt")) + Xml("gateid", s.Value("ticket")) +
                                                     Xml("recurid", s.Value("recurid")) + Xml("client_transref", s.Value("invoice")));
            string today = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            bool approved = Tag(reply, "approved") == "Y" || Tag(reply, "approved") == "B";
            s["attempts"] = (ToInt(s.Value("attempts")) + 1).ToString();
            s["lastrecurdate"] = today;
            s["lastresult"] = Tag(reply, "description");
            if (!approved) return;
            s["lastbillingdate"] = today;
            s["amtcharged"] = Money(ToDecimal(s.Value("amtcharged")) + ToDecimal(Tag(reply, "approvedamt")));
            s["rebillcount"] = (ToInt(s.Value("rebillcount")) + 1).ToString();
            if (s.Value("amountowed") != "") s["amountowed"] = Money(ToDecimal(s.Value("amountowed")) - ToDecimal(Tag(reply, "approvedamt")));
            DateTime next = DateTime.Today.AddMonths(1);
            int day = Math.Min(ToInt(s.Value("rebillday")) > 0 ? ToInt(s.Value("rebillday")) : next.Day, DateTime.DaysInMonth(next.Year, next.Month));
            s["nextbillingdate"] = new DateTime(next.Year, next.Month, day).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        private static string RecurXml(Row s) => "<tblRecurring>" + string.Concat(ScheduleTags.Select(t => Xml(t, s.Value(t)))) + "</tblRecurring>";

        private string GetRecurring(string path, string xml, bool all, bool single)
        {
            XElement user = RecurUser(xml);
            if (user == null) return Error(path, "Invalid username, password or client");
            int start = ToInt(Tag(xml, "startrecurid"));
            var rows = Mine(user, xml, schedules).Where(s => single ? ToInt(s.Value("recurid")) == start : ToInt(s.Value("recurid")) >= start);
            if (!all) rows = rows.Where(s => Yes(s.Value("active")) == Yes(Tag(xml, "active")));
            if (Tag(xml, "first4digits") != "")
                rows = rows.Where(s => (transactions.FirstOrDefault(t => t.Value("gateid") == s.Value("ticket"))?.Value("_pan") ?? "").StartsWith(Tag(xml, "first4digits")));
            if (Tag(xml, "rebillday") != "") rows = rows.Where(s => ToInt(s.Value("rebillday")) == ToInt(Tag(xml, "rebillday")));
            var list = rows.ToList();
            if (ToInt(Tag(xml, "maxrecords")) > 0) list = list.Take(ToInt(Tag(xml, "maxrecords"))).ToList();
            if (single && list.Count == 0) return Error(path, "Recurring record " + start + " not found");
            return Ok(path, string.Concat(list.Select(RecurXml)), list.Count + " records");
        }

        private string GetRecurTrans(string path, string xml, bool checks)
        {
            XElement user = RecurUser(xml);
            if (user == null) return Error(path, "Invalid username, password or client");
            string idTag = checks ? "checkid" : "cardid";
            DateTime since = Date(Tag(xml, "datetime")) ?? DateTime.MinValue;
            var rows = Mine(user, xml, transactions).Where(t => t.Value("recurid") != "" && (t.Value("cardtype") == "CHECK") == checks)
                .Where(t => ToInt(t.Value("gateid")) >= ToInt(Tag(xml, "startgateid")) && Date(t.Value("transactiondate")) >= since)
                .Where(t => Tag(xml, idTag) == "" || t.Value(idTag) == Tag(xml, idTag))
                .Where(t => Tag(xml, "approved") == "" || (t.Value("approved") == "N" ? "N" : "Y") == Tag(xml, "approved").ToUpperInvariant());
            return Ok(path, string.Concat(rows.Select(t => "<tblRecurTrans>" +
                Xml("ticketnumber", t.Value("gateid")) + Xml("recurdate", t.Value("transactiondate")) + Xml("approved", t.Value("approved")) + Xml("transtype", t.Value("transtype")) +
                Xml("amount", t.Value("amount")) + Xml("cardnumber", t.Value("cardnumber") + t.Value("accountnumber")) + Xml("processresponse", t.Value("proc_response")) +
                Xml("invoice", t.Value("clienttransref")) + Xml("firstname", t.Value("firstname")) + Xml("lastname", t.Value("lastname")) + Xml("clientid", t.Value("clientid")) +
                Xml("siteid", t.Value("siteid")) + Xml("sitename", Attr(Sites(user).FirstOrDefault(x => Attr(x, "siteid") == t.Value("siteid")), "sitename")) +
                Xml("recurid", t.Value("recurid")) + Xml(idTag, t.Value(idTag)) + "</tblRecurTrans>")));
        }
    }
}
