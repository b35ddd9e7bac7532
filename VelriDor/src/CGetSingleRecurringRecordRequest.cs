/*
 * Carries the identifiers and credentials used to fetch one recurring record and converts them to
 * and from XML through Utility. Serialize writes the five fields inside a request element after
 * "XMLRecurGet=", the same prefix cGetRecurringRequest uses. Deserialize resets through Clear
 * before reading each field back.
 */
namespace VelriDor
{
    public class cGetSingleRecurringRecordRequest
    {
        public string StartRecurID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";

        public cGetSingleRecurringRecordRequest()
        {
            Clear();
        }

        /// <summary>
        /// Clear runs first, then each of the five fields takes its argument.
        /// </summary>
        public cGetSingleRecurringRecordRequest(string startRecurId, string username, string clientId, string password, string siteId)
        {
            Clear();
            this.StartRecurID = startRecurId;
            this.UserName = username;
            this.ClientID = clientId;
            this.Password = password;
            this.SiteID = siteId;
        }

        public void Clear()
        {
            this.StartRecurID = "";
            this.UserName = "";
            this.ClientID = "";
            this.Password = "";
            this.SiteID = "";
        }

        /// <summary>
        /// Only startrecurid and the four credential and site fields are sent; there are no filters
        /// and no record limit here.
        /// </summary>
        public string Serialize()
        {
            return "XMLRecurGet=" + Utility.xml("request", Utility.xml("startrecurid", this.StartRecurID, true) +
                                   Utility.xml("username", this.UserName, true) +
                                   Utility.xml("clientid", this.ClientID, true) +
                                   Utility.xml("password", this.Password, true) +
                                   Utility.xml("siteid", this.SiteID, true), false);
        }

        /// <summary>
        /// Each field is overwritten unconditionally, so a missing element gets whatever
        /// Utility.XMLExtract returns for it.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();
            this.StartRecurID = Utility.XMLExtract(xml, "startrecurid");
            this.UserName = Utility.XMLExtract(xml, "username");
            this.ClientID = Utility.XMLExtract(xml, "clientid");
            this.Password = Utility.XMLExtract(xml, "password");
            this.SiteID = Utility.XMLExtract(xml, "siteid");
        }
    }
}
