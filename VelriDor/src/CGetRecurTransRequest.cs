/*
 * Carries the fields of a request keyed by a card identifier and converts them to and from XML
 * through Utility. Serialize wraps the eight fields in a request element after the text
 * "XMLRecurTrans=", and Deserialize resets through Clear before reading each field back from its
 * element.
 */
namespace VelriDor
{
    public class cGetRecurTransRequest
    {
        /// <summary>
        /// All fields start as empty strings and Clear resets them to empty strings, so none is
        /// null unless set to null.
        /// </summary>
        public string StartGateID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";
        public string CardID = "";
        public string Date_Time = "";
        public string Approved = "";

        public cGetRecurTransRequest()
        {
            Clear();
        }

        /// <summary>
        /// Clear runs, then each field takes its argument, in the same order Serialize writes them.
        /// </summary>
        public cGetRecurTransRequest(string startGateId, string username, string clientId, string password, string siteId, string cardID, string date_Time, string aproved)
        {
            Clear();
            this.StartGateID = startGateId;
            this.UserName = username;
            this.ClientID = clientId;
            this.Password = password;
            this.SiteID = siteId;
            this.CardID = cardID;
            this.Date_Time = date_Time;
            this.Approved = aproved;
        }

        public void Clear()
        {
            this.StartGateID = "";
            this.UserName = "";
            this.ClientID = "";
            this.Password = "";
            this.SiteID = "";
            this.CardID = "";
            this.Date_Time = "";
            this.Approved = "";
        }

        /// <summary>
        /// Element names are the lowercase field names, with Date_Time written as datetime; the
        /// element order in the text follows the order of these calls.
        /// </summary>
        public string Serialize()
        {
            return "XMLRecurTrans=" + Utility.xml("request", Utility.xml("startgateid", this.StartGateID, true) +
                                   Utility.xml("username", this.UserName, true) +
                                   Utility.xml("clientid", this.ClientID, true) +
                                   Utility.xml("password", this.Password, true) +
                                   Utility.xml("siteid", this.SiteID, true) +
                                   Utility.xml("cardid", this.CardID, true) +
                                   Utility.xml("datetime", this.Date_Time, true) +
                                   Utility.xml("approved", this.Approved, true), false);
        }

        /// <summary>
        /// Each field is overwritten unconditionally, so a missing element gets whatever
        /// Utility.XMLExtract returns for it.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();
            this.StartGateID = Utility.XMLExtract(xml, "startgateid");
            this.UserName = Utility.XMLExtract(xml, "username");
            this.ClientID = Utility.XMLExtract(xml, "clientid");
            this.Password = Utility.XMLExtract(xml, "password");
            this.SiteID = Utility.XMLExtract(xml, "siteid");
            this.CardID = Utility.XMLExtract(xml, "cardid");
            this.Date_Time = Utility.XMLExtract(xml, "datetime");
            this.Approved = Utility.XMLExtract(xml, "approved");
        }
    }
}
