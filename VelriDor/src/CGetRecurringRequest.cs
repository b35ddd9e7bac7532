/*
 * Carries the filters of a request for recurring records, such as starting id, card digits, rebill
 * day, active flag, date ranges and a record limit, and converts them to and from XML through
 * Utility. Serialize writes every field inside a request element after "XMLRecurGet=", except that
 * an Active of "ALL" leaves the active element out. Deserialize resets through Clear and then
 * reads every field back, parsing the limit as an integer.
 */
namespace VelriDor
{
    public class cGetRecurringRequest
    {
        public string StartRecurID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";
        public string First4Digits = "";
        public string RebillDay = "";
        public string Active = "";
        /// <summary>
        /// The 250 never survives construction: both constructors call Clear, which sets 50, so a
        /// new default request asks for 50 records.
        /// </summary>
        public int MaxRecords = 250;
        public string ExpDateStart = "";
        public string ExpDateEnd = "";
        public string StartRecurDate = "";
        public string EndRecurDate = "";
        public string ApprovedFired = "";

        public cGetRecurringRequest()
        {
            Clear();
        }

        /// <summary>
        /// maxrecords and the two expiry bounds may be left out; they then take 50 and empty
        /// strings, the same values Clear gives.
        /// </summary>
        public cGetRecurringRequest(string startRecurId, string username, string clientId, string password, string siteId,
                       string first4Digits, string rebillDay, string active, string startrecurdate, string endrecurdate,
                       string approvedfired, int maxrecords = 50,
                       string expdatestart = "", string expdateend = "")
        {
            Clear();
            this.StartRecurID = startRecurId;
            this.UserName = username;
            this.ClientID = clientId;
            this.Password = password;
            this.SiteID = siteId;
            this.First4Digits = first4Digits;
            this.RebillDay = rebillDay;
            this.Active = active;
            this.MaxRecords = maxrecords;
            this.ExpDateStart = expdatestart;
            this.ExpDateEnd = expdateend;
            this.StartRecurDate = startrecurdate;
            this.EndRecurDate = endrecurdate;
            this.ApprovedFired = approvedfired;
        }

        /// <summary>
        /// MaxRecords goes back to 50, not to the 250 of its initializer.
        /// </summary>
        public void Clear()
        {
            this.StartRecurID = "";
            this.UserName = "";
            this.ClientID = "";
            this.Password = "";
            this.SiteID = "";
            this.First4Digits = "";
            this.RebillDay = "";
            this.Active = "";
            this.MaxRecords = 50;
            this.ExpDateStart = "";
            this.ExpDateEnd = "";
            this.StartRecurDate = "";
            this.EndRecurDate = "";
            this.ApprovedFired = "";
        }

        public string Serialize()
        {
            // The Active check ignores case, so "all", "All" and "ALL" all drop the active
            // element, while an empty Active still writes an empty element; Active must not be
            // null or ToUpper throws.
            return "XMLRecurGet=" + Utility.xml("request", Utility.xml("startrecurid", this.StartRecurID, true) +
                                   Utility.xml("username", this.UserName, true) +
                                   Utility.xml("clientid", this.ClientID, true) +
                                   Utility.xml("password", this.Password, true) +
                                   Utility.xml("siteid", this.SiteID, true) +
                                   Utility.xml("first4digits", this.First4Digits, true) +
                                   Utility.xml("rebillday", this.RebillDay, true) +
                                   (this.Active.ToUpper() == "ALL" ? "" : Utility.xml("active", this.Active, true)) +
                                   Utility.xml("startrecurdate", this.StartRecurDate, true) +
                                   Utility.xml("endrecurdate", this.EndRecurDate, true) +
                                          Utility.xml("approvedfired", this.ApprovedFired, true) +
                                          Utility.xml("maxrecords", this.MaxRecords.ToString(), true) +
                                          Utility.xml("expdatestart", this.ExpDateStart, true) +
                                          Utility.xml("expdateend", this.ExpDateEnd, true), false);
        }

        /// <summary>
        /// Fields are read back in the order Serialize writes them, each overwriting Clear's value
        /// unconditionally.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();
            this.StartRecurID = Utility.XMLExtract(xml, "startrecurid");
            this.UserName = Utility.XMLExtract(xml, "username");
            this.ClientID = Utility.XMLExtract(xml, "clientid");
            this.Password = Utility.XMLExtract(xml, "password");
            this.SiteID = Utility.XMLExtract(xml, "siteid");
            this.First4Digits = Utility.XMLExtract(xml, "first4digits");
            this.RebillDay = Utility.XMLExtract(xml, "rebillday");
            this.Active = Utility.XMLExtract(xml, "active");
            this.StartRecurDate = Utility.XMLExtract(xml, "startrecurdate");
            this.EndRecurDate = Utility.XMLExtract(xml, "endrecurdate");
            this.ApprovedFired = Utility.XMLExtract(xml, "approvedfired");
            // XMLExtractI reads the limit as an integer, so MaxRecords takes the value it returns
            // rather than text.
            this.MaxRecords = Utility.XMLExtractI(xml, "maxrecords");
            this.ExpDateStart = Utility.XMLExtract(xml, "expdatestart");
            this.ExpDateEnd = Utility.XMLExtract(xml, "expdateend");
        }
    }
}
