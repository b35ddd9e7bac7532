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
            int clientid = I(Tag(xml, "clientid"));
            return user != null && (clientid == 0 || Clients(user).Any(c => (int)c.Attribute("clientid") == clientid)) ? user : null;
        }

        private IEnumerable<Row> Mine(XElement user, string xml, IEnumerable<Row> rows)
        {
            var clients = Clients(user).Select(c => (string)c.Attribute("clientid")).ToList();
            int clientid = I(Tag(xml, "clientid")), siteid = I(Tag(xml, "siteid"));
            return rows.Where(r => clients.Contains(r.V("clientid")) && (clientid == 0 || r.V("clientid") == clientid.ToString())
                                   && (siteid == 0 || r.V("siteid") == siteid.ToString()));
        }

        private string PostRecurring(string path, string xml)
        {
            XElement user = RecurUser(xml);
            if (user == null) return Error(path, "Invalid username, password or client");
            Row s;
            int recurid = I(Tag(xml, "recurid"));
            if (recurid > 0)
            {
                s = Mine(user, "", schedules).FirstOrDefault(r => r.V("recurid") == recurid.ToString());
                if (s == null) return Error(path, "Recurring record " + recurid + " not found");
            }
            else
            {
                Row ticket = Find(user, I(Tag(xml, "ticket")));
                if (ticket == null) return Error(path, "Ticket " + Tag(xml, "ticket") + " not found");
                s = new Row
                {
                    ["recurid"] = (nextRecurId++).ToString(), ["clientid"] = ticket.V("clientid"), ["siteid"] = ticket.V("siteid"), ["ticket"] = ticket.V("gateid"),
                    ["cardnumber"] = ticket.V("cardnumber") + ticket.V("accountnumber"), ["cardid"] = ticket.V("cardid"), ["checkid"] = ticket.V("checkid"),
                    ["firstname"] = ticket.V("firstname"), ["lastname"] = ticket.V("lastname"), ["amtcharged"] = "0.00", ["attempts"] = "0",
                    ["rebillcount"] = "0", ["CouponBalance"] = "0.00", ["setupdate"] = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)
                };
            }
            foreach (string tag in new[] { "priceid", "rebillamt", "numofpayments", "expdate", "active", "clientip", "rebillcycle", "rebillmonth", "rebillday", "invoice", "email", "rebillcount" })
                if (Tag(xml, tag) != "") s[tag] = Tag(xml, tag);
            if (Tag(xml, "startmonthyear") != "") s["startmmyy"] = Tag(xml, "startmonthyear");
            if (D(s.V("rebillamt")) <= 0) return Error(path, "Invalid rebill amount");
            s["amountowed"] = I(s.V("numofpayments")) > 0 ? Money(D(s.V("rebillamt")) * I(s.V("numofpayments")) - D(s.V("amtcharged"))) : "";
            if (recurid == 0)
            {
                schedules.Add(s);
                string mmyy = s.V("startmmyy");
                bool started = mmyy.Length != 4 || new DateTime(2000 + I(mmyy.Substring(2)), Math.Max(1, Math.Min(12, I(mmyy.Substring(0, 2)))), 1) <= DateTime.Today;
                if (Yes(s.V("active")) && started) Bill(user, s);
            }
            return Ok(path, RecurXml(s), "Recurring record " + s.V("recurid") + " saved");
        }

        /// <summary>One billing of a schedule: a SALE of its rebill amount on its ticket's card or check.</summary>
        private void Bill(XElement user, Row s)
        {
            XElement site = Sites(user).First(x => Attr(x, "siteid") == s.V("siteid"));
            string reply = Transact("", user, site, X("transtype", "SALE") + X("amount", s.V("rebillamt")) + X("gateid", s.V("ticket")) +
                                                     X("recurid", s.V("recurid")) + X("client_transref", s.V("invoice")));
            string today = DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            bool approved = Tag(reply, "approved") == "Y" || Tag(reply, "approved") == "B";
            s["attempts"] = (I(s.V("attempts")) + 1).ToString();
            s["lastrecurdate"] = today;
            s["lastresult"] = Tag(reply, "description");
            if (!approved) return;
            s["lastbillingdate"] = today;
            s["amtcharged"] = Money(D(s.V("amtcharged")) + D(Tag(reply, "approvedamt")));
            s["rebillcount"] = (I(s.V("rebillcount")) + 1).ToString();
            if (s.V("amountowed") != "") s["amountowed"] = Money(D(s.V("amountowed")) - D(Tag(reply, "approvedamt")));
            DateTime next = DateTime.Today.AddMonths(1);
            int day = Math.Min(I(s.V("rebillday")) > 0 ? I(s.V("rebillday")) : next.Day, DateTime.DaysInMonth(next.Year, next.Month));
            s["nextbillingdate"] = new DateTime(next.Year, next.Month, day).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        private static string RecurXml(Row s) => "<tblRecurring>" + string.Concat(ScheduleTags.Select(t => X(t, s.V(t)))) + "</tblRecurring>";

        private string GetRecurring(string path, string xml, bool all, bool single)
        {
            XElement user = RecurUser(xml);
            if (user == null) return Error(path, "Invalid username, password or client");
            int start = I(Tag(xml, "startrecurid"));
            var rows = Mine(user, xml, schedules).Where(s => single ? I(s.V("recurid")) == start : I(s.V("recurid")) >= start);
            if (!all) rows = rows.Where(s => Yes(s.V("active")) == Yes(Tag(xml, "active")));
            if (Tag(xml, "first4digits") != "")
                rows = rows.Where(s => (transactions.FirstOrDefault(t => t.V("gateid") == s.V("ticket"))?.V("_pan") ?? "").StartsWith(Tag(xml, "first4digits")));
            if (Tag(xml, "rebillday") != "") rows = rows.Where(s => I(s.V("rebillday")) == I(Tag(xml, "rebillday")));
            var list = rows.ToList();
            if (I(Tag(xml, "maxrecords")) > 0) list = list.Take(I(Tag(xml, "maxrecords"))).ToList();
            if (single && list.Count == 0) return Error(path, "Recurring record " + start + " not found");
            return Ok(path, string.Concat(list.Select(RecurXml)), list.Count + " records");
        }

        private string GetRecurTrans(string path, string xml, bool checks)
        {
            XElement user = RecurUser(xml);
            if (user == null) return Error(path, "Invalid username, password or client");
            string idTag = checks ? "checkid" : "cardid";
            DateTime since = Date(Tag(xml, "datetime")) ?? DateTime.MinValue;
            var rows = Mine(user, xml, transactions).Where(t => t.V("recurid") != "" && (t.V("cardtype") == "CHECK") == checks)
                .Where(t => I(t.V("gateid")) >= I(Tag(xml, "startgateid")) && Date(t.V("transactiondate")) >= since)
                .Where(t => Tag(xml, idTag) == "" || t.V(idTag) == Tag(xml, idTag))
                .Where(t => Tag(xml, "approved") == "" || (t.V("approved") == "N" ? "N" : "Y") == Tag(xml, "approved").ToUpperInvariant());
            return Ok(path, string.Concat(rows.Select(t => "<tblRecurTrans>" +
                X("ticketnumber", t.V("gateid")) + X("recurdate", t.V("transactiondate")) + X("approved", t.V("approved")) + X("transtype", t.V("transtype")) +
                X("amount", t.V("amount")) + X("cardnumber", t.V("cardnumber") + t.V("accountnumber")) + X("processresponse", t.V("proc_response")) +
                X("invoice", t.V("clienttransref")) + X("firstname", t.V("firstname")) + X("lastname", t.V("lastname")) + X("clientid", t.V("clientid")) +
                X("siteid", t.V("siteid")) + X("sitename", Attr(Sites(user).FirstOrDefault(x => Attr(x, "siteid") == t.V("siteid")), "sitename")) +
                X("recurid", t.V("recurid")) + X(idTag, t.V(idTag)) + "</tblRecurTrans>")));
        }
    }
}
