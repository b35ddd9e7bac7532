/*
 * Carries one recurring-payment transaction record: ticket, date, approval, type, amount, card and
 * customer details, and related record ids. ToStringArray flattens the record into sixteen strings
 * in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PribeNex
{
    public class cRecurTransaction
    {
        public String TicketNumber;
        public String RecurDate;
        public String Approved;
        public String TransType;
        public Double Amount;
        public String CardNumber;
        public String ProcessResponse;
        public String Invoice;
        public String FirstName;
        public String LastName;
        public Int32 ClientId;
        public Int32 SiteId;
        public String SiteName;
        public Int32 RecurId;
        public Int32 CardId;
        public Int32 CheckId;

        /// <summary>
        /// Clear sets strings to "" and numbers to 0, so a default record has no null fields.
        /// </summary>
        public cRecurTransaction()
        {
            this.Clear();
        }

        public cRecurTransaction(String ticketnumber,
                                 String recurdate,
                                 String approved,
                                 String transtype,
                                 Double amount,
                                 String cardnumber,
                                 String processresponse,
                                 String invoice,
                                 String firstname,
                                 String lastname,
                                 Int32 clientid,
                                 Int32 siteid,
                                 String sitename,
                                 Int32 recurid,
                                 Int32 cardid,
                                 Int32 checkid)
        {
            // Runs before the assignments. Any null argument still ends up stored as null.
            this.Clear();

            this.TicketNumber = ticketnumber;
            this.RecurDate = recurdate;
            this.Approved = approved;
            this.TransType = transtype;
            this.Amount = amount;
            this.CardNumber = cardnumber;
            this.ProcessResponse = processresponse;
            this.Invoice = invoice;
            this.FirstName = firstname;
            this.LastName = lastname;
            this.ClientId = clientid;
            this.SiteId = siteid;
            this.SiteName = sitename;
            this.RecurId = recurid;
            this.CardId = cardid;
            this.CheckId = checkid;
        }

        public void Clear()
        {
            this.TicketNumber = "";
            this.RecurDate = "";
            this.Approved = "";
            this.TransType = "";
            this.Amount = 0;
            this.CardNumber = "";
            this.ProcessResponse = "";
            this.Invoice = "";
            this.FirstName = "";
            this.LastName = "";
            this.ClientId = 0;
            this.SiteId = 0;
            this.SiteName = "";
            this.RecurId = 0;
            this.CardId = 0;
            this.CheckId = 0;
        }

        /// <summary>
        /// The order is fixed: ticket, date, approved, type, amount, card, response, invoice, first
        /// name, last name, client, site id, site name, recur id, card id, check id. Amount always
        /// has two decimals and a '.' separator, so 12.5 becomes "12.50" in any locale. The integer
        /// ids use the current culture's default formatting.
        /// </summary>
        public String[] ToStringArray()
        {
            List<String> List = new List<String>();
            List.Add(this.TicketNumber);
            List.Add(this.RecurDate);
            List.Add(this.Approved);
            List.Add(this.TransType);
            List.Add(this.Amount.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            List.Add(this.CardNumber);
            List.Add(this.ProcessResponse);
            List.Add(this.Invoice);
            List.Add(this.FirstName);
            List.Add(this.LastName);
            List.Add(this.ClientId.ToString());
            List.Add(this.SiteId.ToString());
            List.Add(this.SiteName);
            List.Add(this.RecurId.ToString());
            List.Add(this.CardId.ToString());
            List.Add(this.CheckId.ToString());
            return List.ToArray();
        }
    }
}
