/*
 * Declares two plain data holders: a reply with four string fields, and a username/password
 * request that serializes to XML through HTTPLib.xml.
 */
using ObviRio;

namespace LanbeNix
{
	//POSVPNProcessTransactionAsyncReply
	public class POSVPNProcessTransactionAsyncReply
    {
        public string response;
        public string responsecode;
        public string description;
        public string guid;
    }

    //POSVPNGetClientVPNIDsRequest
    public class POSVPNGetClientVPNIDsRequest
    {
        public string username;
        public string password;

        public POSVPNGetClientVPNIDsRequest()
	    {
		    Clear();
	    }

        public POSVPNGetClientVPNIDsRequest(string Username, string Password)
	    {
		    Clear();
            username = Username;
            password = Password;
	    }

        /// <summary>
        /// Both constructors call this first, so the fields start as empty strings rather than
        /// null.
        /// </summary>
        public void Clear()
	    {
            username = "";
            password = "";
	    }

        public string AsXML()
	    {
            // Nests the username and password elements, in that order, inside a single request
            // element.
            return HTTPLib.xml("request", HTTPLib.xml("username", username, false) + HTTPLib.xml("password", password, false), false);
	    }
    }
}
