/*
 * Wraps three login web-service calls (user settings, the clients a user may see, and the sites of
 * a client) as synchronous and asynchronous methods on Login. Each call serializes a request
 * object to a form string, posts it through Utility to the parent's transURL plus a fixed path,
 * then either copies the transport's failure status into a reply or parses the returned XML into
 * that reply. Connection settings (URLs, proxy, debug) are not stored on Login but forwarded to a
 * shared TaldeTo parent, which is created on first use if none was given. Reply classes split
 * repeated XML elements into Site or Client objects.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace TaldeTo
{
    /// <summary>
    /// Holds no connection state of its own: every call reads transURL, Proxy, UsePreconfigProxy
    /// and debug through Parent at call time, so changes made on the parent after construction
    /// apply to the next request.
    /// </summary>
    public class Login
	{
        /// <summary>
        /// Paths are appended directly to transURL, so a transURL ending in "/" would produce a
        /// double slash before wswebservices.
        /// </summary>
        internal static string GetUserSettingsBaseURL = "/wswebservices/login.asmx/GetUserSettings2";
        internal static string GetUserClientsBaseUrl = "/wswebservices/login.asmx/GetUserClients";
        /// <summary>
        /// Unlike the two static paths above, this one is an instance field, so it can be changed
        /// on one Login without affecting others.
        /// </summary>
        internal string GetUserClientSiteBaseUrl = "/wswebservices/login.asmx/GetUserClientSite3";


        /// <summary>
        /// Shared with any other object given the same TaldeTo; stays null until a forwarding
        /// property below or the TaldeTo constructor overload sets it.
        /// </summary>
        public TaldeTo Parent = null; //Reference our TransURL and StatsURL from the Parent object.
        /// <summary>
        /// Each forwarding property creates a default TaldeTo when Parent is null, so reading or
        /// writing any of them never needs a parent set first. Values written before Parent is
        /// later replaced stay on the discarded instance.
        /// </summary>
        public string transURL
        {
            get
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                return this.Parent.transURL;
            }
            set
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                this.Parent.transURL = value;
            }
        }
        public string statsURL
        {
            get
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                return this.Parent.statsURL;
            }
            set
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                this.Parent.statsURL = value;
            }
        }
        /// <summary>
        /// Passed together with UsePreconfigProxy to every Utility post; how the two combine is
        /// decided inside Utility.
        /// </summary>
        public IWebProxy Proxy
        {
            get
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                return this.Parent.Proxy;
            }
            set
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                this.Parent.Proxy = value;
            }
        }
        public bool UsePreconfigProxy
        {
            get
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                return this.Parent.UsePreconfigProxy;
            }
            set
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                this.Parent.UsePreconfigProxy = value;
            }
        }
        /// <summary>
        /// When true, each call copies the raw sent and received data into the reply's senddata and
        /// recvdata, on success and failure alike.
        /// </summary>
        public bool debug
        {
            get
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                return this.Parent.debug;
            }
            set
            {
                if (this.Parent == null) { this.Parent = new TaldeTo(); }
                this.Parent.debug = value;
            }
        }

        public Login() { }
        /// <summary>
        /// Setting debug through the property creates the default parent here.
        /// </summary>
        public Login(bool Debug)
        {
            debug = Debug;
        }
        /// <summary>
        /// The first setter creates the parent and the second writes to that same instance, so both
        /// URLs end up on one TaldeTo.
        /// </summary>
        public Login(string transurl, string statsurl)
        {
            transURL = transurl;
            statsURL = statsurl;
        }
        public Login(string transurl, string statsurl, bool Debug)
        {
            transURL = transurl;
            statsURL = statsurl;
            debug = Debug;
        }
        /// <summary>
        /// Passing null leaves Parent null, so a default TaldeTo is created at the first property
        /// access, the same as with the parameterless constructor.
        /// </summary>
        public Login(TaldeTo parent)
        {
            Parent = parent;
        }


        /// <summary>
        /// Returns a reply that is never null. On a transport status other than SUCCESS (compared
        /// after trimming and upper-casing, so " success " passes), only the four status fields are
        /// copied and no XML is parsed. Otherwise DeSerialize reads every field from recvdata,
        /// including response, which then comes from the XML rather than from the transport.
        /// </summary>
        public GetUserSettingsReply GetUserSettings(GetUserSettingsRequest request, int timeout = 60)
        {
            GetUserSettingsReply reply = new GetUserSettingsReply();
            // Example: transURL "X" yields "X/wswebservices/login.asmx/GetUserSettings2".
            string geturl = transURL + GetUserSettingsBaseURL;
            // Starts from an empty string, so the posted body is exactly what Serialize returns.
            string inputdata = "";
            inputdata += request.Serialize();

            // A timeout of 0 is treated as the 60 default; negative values pass through unchanged
            // to Utility.HttpPost.
            if (timeout == 0) timeout = 60;
            HttpPostReply replystring = Utility.HttpPost(geturl, inputdata, timeout, Proxy, UsePreconfigProxy);
            // Done before the status check so debug data is kept on failure too; DeSerialize never
            // touches senddata or recvdata, so they also survive on success.
            if (debug) { reply.senddata = replystring.senddata; reply.recvdata = replystring.recvdata; }

            // On this path usertype, the permission flags and defaultsiteid keep their Clear
            // values, so they read as empty, false and 0.
            if (replystring.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = replystring.response;
                reply.responsecode = replystring.responsecode;
                reply.description = replystring.description;
                reply.responseurl = replystring.responseurl;
                return reply;
            }
            // recvdata is always taken from the transport reply here; only copying it into the
            // reply's own fields depends on debug.
            reply.DeSerialize(replystring.recvdata);
            return reply;
        }
        /// <summary>
        /// Same steps as GetUserSettings but awaits Utility.HttpPostAsync; any change to one body
        /// has to be repeated in the other.
        /// </summary>
        public async Task<GetUserSettingsReply> GetUserSettingsAsync(GetUserSettingsRequest request, int timeout = 60)
        {
            GetUserSettingsReply reply = new GetUserSettingsReply();
            string geturl = transURL + GetUserSettingsBaseURL;
            string inputdata = "";
            inputdata += request.Serialize();

            if (timeout == 0) timeout = 60;
            HttpPostReply replystring = await Utility.HttpPostAsync(geturl, inputdata, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = replystring.senddata; reply.recvdata = replystring.recvdata; }

            if (replystring.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = replystring.response;
                reply.responsecode = replystring.responsecode;
                reply.description = replystring.description;
                reply.responseurl = replystring.responseurl;
                return reply;
            }
            reply.DeSerialize(replystring.recvdata);
            return reply;
        }
        /// <summary>
        /// Wraps the credentials in a GetUserSettingsRequest and forwards timeout unchanged, so 0
        /// still becomes 60 in the called method.
        /// </summary>
        public GetUserSettingsReply GetUserSettings(string UserName, string Password, int timeout = 60)
        {
            return GetUserSettings(new GetUserSettingsRequest(UserName, Password), timeout);
        }
        /// <summary>
        /// Returns the inner task directly rather than awaiting it, so an exception from building
        /// the request is thrown at the call rather than stored in the task.
        /// </summary>
        public Task<GetUserSettingsReply> GetUserSettingsAsync(string UserName, string Password, int timeout = 60)
        {
            return GetUserSettingsAsync(new GetUserSettingsRequest(UserName, Password), timeout);
        }


        /// <summary>
        /// Same pattern as GetUserSettings against the instance path GetUserClientSiteBaseUrl. A
        /// SUCCESS reply is parsed into a sites list with one Site per closing site tag in the
        /// sitelist element.
        /// </summary>
        public GetUserClientSiteReply GetUserClientSite(GetUserClientSiteRequest request, int timeout = 60)
        {
            GetUserClientSiteReply reply = new GetUserClientSiteReply();
            // Uses the instance field, so a path changed on this Login takes effect on the next
            // call.
            string geturl = transURL + GetUserClientSiteBaseUrl;
            string inputdata = "";
            inputdata += request.Serialize();

            if (timeout == 0) timeout = 60;
            HttpPostReply replystring = Utility.HttpPost(geturl, inputdata, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = replystring.senddata; reply.recvdata = replystring.recvdata; }

            if (replystring.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = replystring.response;
                reply.responsecode = replystring.responsecode;
                reply.description = replystring.description;
                reply.responseurl = replystring.responseurl;
                return reply;
            }
            reply.DeSerialize(replystring.recvdata);
            return reply;

        }
        /// <summary>
        /// Asynchronous counterpart of GetUserClientSite; keep the two bodies in step.
        /// </summary>
        public async Task<GetUserClientSiteReply> GetUserClientSiteAsync(GetUserClientSiteRequest request, int timeout = 60)
        {
            GetUserClientSiteReply reply = new GetUserClientSiteReply();
            string geturl = transURL + GetUserClientSiteBaseUrl;
            string inputdata = "";
            inputdata += request.Serialize();

            if (timeout == 0) timeout = 60;
            HttpPostReply replystring = await Utility.HttpPostAsync(geturl, inputdata, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = replystring.senddata; reply.recvdata = replystring.recvdata; }

            if (replystring.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = replystring.response;
                reply.responsecode = replystring.responsecode;
                reply.description = replystring.description;
                reply.responseurl = replystring.responseurl;
                return reply;
            }
            reply.DeSerialize(replystring.recvdata);
            return reply;

        }
        /// <summary>
        /// Builds the request from the four values; clientid and siteid of 0 equal the defaults
        /// that Serialize is given for them.
        /// </summary>
        public GetUserClientSiteReply GetUserClientSite(string UserName, string Password,int ClientId, int SiteId, int timeout = 60)
        {
            return GetUserClientSite(new GetUserClientSiteRequest(UserName, Password,ClientId, SiteId), timeout);
        }
        /// <summary>
        /// Unlike the GetUserSettingsAsync overload, this one awaits inside an async method, so
        /// exceptions from building the request are placed on the returned task.
        /// </summary>
        public async Task<GetUserClientSiteReply> GetUserClientSiteAsync(string UserName, string Password,int ClientId, int SiteId, int timeout = 60)
        {
            return await GetUserClientSiteAsync(new GetUserClientSiteRequest(UserName, Password, ClientId,SiteId), timeout);
        }

        /// <summary>
        /// Same pattern again for the client list; on SUCCESS the ClientList element is split into
        /// Client objects.
        /// </summary>
        public GetUserClientsReply GetUserClients(GetUserClientsRequest request, int timeout = 60)
        {
            GetUserClientsReply reply = new GetUserClientsReply();
            string geturl = transURL + GetUserClientsBaseUrl;
            string inputdata = "";
            inputdata += request.Serialize();

            if (timeout == 0) timeout = 60;
            HttpPostReply replystring = Utility.HttpPost(geturl, inputdata, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = replystring.senddata; reply.recvdata = replystring.recvdata; }

            if (replystring.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = replystring.response;
                reply.responsecode = replystring.responsecode;
                reply.description = replystring.description;
                reply.responseurl = replystring.responseurl;
                return reply;
            }
            reply.DeSerialize(replystring.recvdata);
            return reply;
        }
        /// <summary>
        /// Asynchronous counterpart of GetUserClients; keep the two bodies in step.
        /// </summary>
        public async Task<GetUserClientsReply> GetUserClientsAsync(GetUserClientsRequest request, int timeout = 60)
        {
            GetUserClientsReply reply = new GetUserClientsReply();
            string geturl = transURL + GetUserClientsBaseUrl;
            string inputdata = "";
            inputdata += request.Serialize();

            if (timeout == 0) timeout = 60;
            HttpPostReply replystring = await Utility.HttpPostAsync(geturl, inputdata, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = replystring.senddata; reply.recvdata = replystring.recvdata; }

            if (replystring.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = replystring.response;
                reply.responsecode = replystring.responsecode;
                reply.description = replystring.description;
                reply.responseurl = replystring.responseurl;
                return reply;
            }
            reply.DeSerialize(replystring.recvdata);
            return reply;
        }
        public GetUserClientsReply GetUserClients(string UserName, string Password, int timeout = 60)
        {
            return GetUserClients(new GetUserClientsRequest(UserName, Password), timeout);
        }
        /// <summary>
        /// Wraps the call with async/await, like the GetUserClientSiteAsync overload, so
        /// request-building exceptions land on the task.
        /// </summary>
        public async Task<GetUserClientsReply> GetUserClientsAsync(string UserName, string Password, int timeout = 60)
        {
            return await GetUserClientsAsync(new GetUserClientsRequest(UserName, Password), timeout);
        }

        /// <summary>
        /// One site's settings, parsed from a single site chunk of a sitelist. Fields are plain
        /// public values with no validation, and values such as surcharge_percentage are kept as
        /// strings.
        /// </summary>
        public class Site
        {
            public int clientid;
            public int siteid;
            public int priceid;
            public string merchantid;
            public string businesstype;
            public string creditroute;
            public string checkroute;
            public string giftroute;
            public string cryptoroute;
            public string cardtypes;
            public string checkmask;
            public string clientname;
            public string sitename;
            public string dba;
            public string address;
            public string address2;
            public string city;
            public string state;
            public string zip;
            public string country;
            public string phone;
            public string email;
            public string surcharge_percentage;
            public string amex_percentage;
            public bool force_surcharge;
            public bool skip_surcharge_binlookup;
            public string sitetype;
            public bool level3indicator;
            /// <summary>Surcharging is on for the site (the gateway's surcharge_active flag).</summary>
            public bool surcharge_active;
            /// <summary>The site runs cash advances instead of sales (the gateway's cashadvance_enabled flag).</summary>
            public bool cashadvance_enabled;
            public bool conveniencefee_enabled;
            public string conveniencefee_settings;
            public string conveniencefee_receiptlabel;
            /// <summary>
            /// Each nested object is built once here and then reset or refilled in place by Clear
            /// and DeSerialize, never replaced, so references taken from a Site stay pointing at
            /// its live data.
            /// </summary>
            public cECC ecc = new cECC(null);
            public cCER cer = new cCER(null);
            public cGTI gti = new cGTI(null);
            public cCGW cgw = new cCGW(null);
            public cGMS gms = new cGMS(null);
            public cVER ver = new cVER(null);
            /// <summary>
            /// Clear also calls Clear on the nested objects, which works because field initializers
            /// run before the constructor body.
            /// </summary>
            public Site()
            {
                Clear();
            }
            public void Clear()
            {
                clientid = 0;
                siteid = 0;
                priceid = 0;
                merchantid = "";
                businesstype = "";
                creditroute = "";
                checkroute = "";
                giftroute = "";
                cryptoroute = "";
                cardtypes = "";
                checkmask = "";
                clientname = "";
                sitename = "";
                dba = "";
                address = "";
                address2 = "";
                city = "";
                state = "";
                zip = "";
                country = "";
                phone = "";
                email = "";
                // Percentages default to the string "0" rather than to an empty string.
                surcharge_percentage = "0";
                amex_percentage = "0";
                force_surcharge = false;
                skip_surcharge_binlookup = false;
                sitetype = "S";
                level3indicator = false;
                surcharge_active = false;
                cashadvance_enabled = false;
                conveniencefee_enabled = false;
                conveniencefee_settings = "NNNNNNN";
                conveniencefee_receiptlabel = "Convenience Fee:";
                ecc.Clear();
                cer.Clear();
                gti.Clear();
                cgw.Clear();
                gms.Clear();
                ver.Clear();
            }
            /// <summary>
            /// Assigns every scalar field from the XML without calling Clear first, so Clear's
            /// defaults such as sitetype "S" do not carry over. What a missing tag yields depends
            /// on Utility.XMLExtract and XMLExtractI.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                clientid = Utility.XMLExtractI(xml, "clientid");
                siteid = Utility.XMLExtractI(xml, "siteid");
                priceid = Utility.XMLExtractI(xml, "priceid");
                merchantid = Utility.XMLExtract(xml, "merchantid");
                businesstype = Utility.XMLExtract(xml, "businesstype");
                creditroute = Utility.XMLExtract(xml, "creditroute");
                checkroute = Utility.XMLExtract(xml, "checkroute");
                giftroute = Utility.XMLExtract(xml, "giftroute");
                cryptoroute = Utility.XMLExtract(xml, "cryptoroute");
                cardtypes = Utility.XMLExtract(xml, "cardtypes");
                checkmask = Utility.XMLExtract(xml, "checkmask");
                clientname = Utility.XMLExtract(xml, "clientname");
                sitename = Utility.XMLExtract(xml, "sitename");
                dba = Utility.XMLExtract(xml, "dba");
                // The address field is read from the address1 tag, while address2 is read from
                // address2.
                address = Utility.XMLExtract(xml, "address1");
                address2 = Utility.XMLExtract(xml, "address2");
                city = Utility.XMLExtract(xml, "city");
                state = Utility.XMLExtract(xml, "state");
                zip = Utility.XMLExtract(xml, "zip");
                country = Utility.XMLExtract(xml, "country");
                phone = Utility.XMLExtract(xml, "phone");
                email = Utility.XMLExtract(xml, "email");
                surcharge_percentage = Utility.XMLExtract(xml, "surcharge_percentage");
                amex_percentage = Utility.XMLExtract(xml, "amex_percentage");
                // Each flag passes false as the fallback argument to safe_str_to_bool.
                force_surcharge = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "force_surcharge"), false);
                skip_surcharge_binlookup = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "skip_surcharge_binlookup"), false);
                sitetype = Utility.XMLExtract(xml, "sitetype");
                level3indicator = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "level3indicator"), false);
                surcharge_active = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "surcharge_active"), false);
                cashadvance_enabled = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "cashadvance_enabled"), false);
                conveniencefee_enabled = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "conveniencefee_enabled"), false);
                conveniencefee_settings = Utility.XMLExtract(xml, "conveniencefee_settings");
                conveniencefee_receiptlabel = Utility.XMLExtract(xml, "conveniencefee_receiptlabel");
                // Presence is tested on the upper-cased XML, so "<ecc>" and "<Ecc>" both match. An
                // opening tag with attributes such as "<ecc x=...>" does not match and leaves ecc
                // cleared. The same test repeats for each nested block below.
                if (xml.ToUpper().Contains("<ECC>")) ecc.DeSerialize(Utility.XMLExtract(xml, "ecc"));
                else ecc.Clear();
                if (xml.ToUpper().Contains("<CER>")) cer.DeSerialize(Utility.XMLExtract(xml, "cer"));
                else cer.Clear();
                if (xml.ToUpper().Contains("<GTI>")) gti.DeSerialize(Utility.XMLExtract(xml, "gti"));
                else gti.Clear();
                if (xml.ToUpper().Contains("<CGW>")) cgw.DeSerialize(Utility.XMLExtract(xml, "cgw"));
                else cgw.Clear();
                if (xml.ToUpper().Contains("<GMS>")) gms.DeSerialize(Utility.XMLExtract(xml, "gms"));
                else gms.Clear();
                if (xml.ToUpper().Contains("<VER>")) ver.DeSerialize(Utility.XMLExtract(xml, "ver"));
                else ver.Clear();
            }
        }
        /// <summary>
        /// clientid is a string here, while Site and GetUserClientSiteRequest hold it as an int.
        /// </summary>
        public class Client
        {
            public string clientid;
            public string company;
            public Client()
            {
                Clear();
            }
            public void Clear()
            {
                clientid = "";
                company = "";
            }
            /// <summary>
            /// Reads only two tags; anything else in the chunk is ignored.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                clientid = Utility.XMLExtract(xml, "clientid");
                company = Utility.XMLExtract(xml, "company");
            }
        }
        /// <summary>
        /// Holds plain credentials and produces the form body through Serialize. Clear makes empty
        /// strings the starting values, so a default-constructed request holds no nulls.
        /// </summary>
        public class GetUserSettingsRequest
        {
            public string username;
            public string password;
            public GetUserSettingsRequest()
            {
                Clear();
            }
            /// <summary>
            /// Clear runs first so any field not set here keeps its reset value.
            /// </summary>
            public GetUserSettingsRequest(string Username, string Password)
            {
                Clear();
                username = Username;
                password = Password;
            }
            public void Clear()
            {
                username = "";
                password = "";
            }
            /// <summary>
            /// username goes through Utility.required and password through Utility.defaulted with
            /// "" as its default, each URL-encoded first. The joined pieces are then wrapped by
            /// Utility.parameters.
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters
                    (
                        Utility.required("username", Utility.UrlEncode(username))
                        + Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
                    );
            }
        }
        public class GetUserClientSiteRequest
        {
            public string username;
            public string password;
            public int clientid;
            public int siteid;
            public GetUserClientSiteRequest()
            {
                Clear();
            }
            public GetUserClientSiteRequest(string Username, string Password, int ClientId, int SiteId)
            {
                Clear();
                username = Username;
                password = Password;
                clientid = ClientId;
                siteid = SiteId;
            }
            public void Clear()
            {
                username = "";
                password = "";
                clientid = 0;
                siteid = 0;
            }
            /// <summary>
            /// The username and password pieces are wrapped by Utility.parameters, while the
            /// clientid and siteid pieces are concatenated after its result, each with "0" as
            /// default. For example, clientid 12 is encoded from the string "12".
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters
                    (
                        Utility.required("username", Utility.UrlEncode(username))
                        + Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
                    )
                        + Utility.and(Utility.defaulted("clientid", Utility.UrlEncode(clientid.ToString()), "0"))
                        + Utility.and(Utility.defaulted("siteid", Utility.UrlEncode(siteid.ToString()), "0"));
            }
        }
        public class GetUserClientsRequest
        {
            public string username;
            public string password;
            public GetUserClientsRequest()
            {
                Clear();
            }
            public GetUserClientsRequest(string Username, string Password)
            {
                Clear();
                username = Username;
                password = Password;
            }
            public void Clear()
            {
                username = "";
                password = "";
            }
            /// <summary>
            /// Builds the same two-field body as GetUserSettingsRequest.Serialize.
            /// </summary>
            internal string Serialize()
            {
                string query = Utility.parameters
                    (
                        Utility.required("username", Utility.UrlEncode(username))
                        + Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), ""))
                    );

                return query;
            }
        }

        /// <summary>
        /// Filled with only the four status fields on failure, or fully by DeSerialize on SUCCESS.
        /// Test response before relying on the permission flags, which stay false on failure.
        /// </summary>
        public class GetUserSettingsReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string usertype;
            public string usertypeid;
            public bool allowsale;
            public bool allowauth;
            public bool allowforce;
            public bool allowvoid;
            public bool allowcredit;
            public bool seeallsites;
            public bool viewotherusers;
            public bool export;
            public bool hardware;
            /// <summary>
            /// Parsed as an int through XMLExtractI, unlike the string usertypeid.
            /// </summary>
            public int defaultsiteid;
            public string cc_email;
            public string messageline1;
            public string messageline2;
            public string messageline3;
            public string messageline4;
            public string messageline5;

            /// <summary>
            /// Set only when the Login's debug flag is on.
            /// </summary>
            public string senddata;
            public string recvdata;
            public GetUserSettingsReply()
            {
                Clear();
            }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                usertype = "";
                usertypeid = "";
                allowsale = false;
                allowauth = false;
                allowforce = false;
                allowvoid = false;
                allowcredit = false;
                seeallsites = false;
                viewotherusers = false;
                export = false;
                hardware = false;
                defaultsiteid = 0;
                cc_email = "";
                messageline1 = "";
                messageline2 = "";
                messageline3 = "";
                messageline4 = "";
                messageline5 = "";
                senddata = "";
                recvdata = "";
            }
            /// <summary>
            /// Overwrites every field except senddata and recvdata.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                usertype = Utility.XMLExtract(xml, "usertype");
                usertypeid = Utility.XMLExtract(xml, "usertypeid");
                allowsale = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "allowsale"), false);
                allowauth = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "allowauth"), false);
                allowforce = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "allowforce"), false);
                allowvoid = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "allowvoid"), false);
                allowcredit = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "allowcredit"), false);
                seeallsites = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "seeallsites"), false);
                viewotherusers = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "viewotherusers"), false);
                export = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "export"), false);
                hardware = Utility.safe_str_to_bool(Utility.XMLExtract(xml, "hardware"), false);
                defaultsiteid = Utility.XMLExtractI(xml, "defaultsiteid");
                cc_email = Utility.XMLExtract(xml, "cc_email");
                messageline1 = Utility.XMLExtract(xml, "messageline1");
                messageline2 = Utility.XMLExtract(xml, "messageline2");
                messageline3 = Utility.XMLExtract(xml, "messageline3");
                messageline4 = Utility.XMLExtract(xml, "messageline4");
                messageline5 = Utility.XMLExtract(xml, "messageline5");
            }
        }
        /// <summary>
        /// sites is rebuilt whenever sitelist is assigned, so it reflects the last value set.
        /// </summary>
        public class GetUserClientSiteReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public List<Site> sites;
            public string senddata;
            public string recvdata;
            /// <summary>
            /// Backing store for sitelist. Clear writes it directly, bypassing the setter, and
            /// resets sites itself.
            /// </summary>
            internal string _sitelist;
            public GetUserClientSiteReply()
            {
                Clear();
            }
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                _sitelist = "";
                sites = new List<Site>();
                senddata = "";
                recvdata = "";
            }
            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                // Assigning through the property rather than the field is what triggers splitting
                // into sites.
                sitelist = Utility.XMLExtract(xml, "sitelist");
            }
            /// <summary>
            /// The setter splits the text into Site objects. An upper-cased copy is searched for
            /// "&lt;/SITE&gt;" so the tag matches in any case, while each slice is cut from the
            /// original text to keep its casing; this relies on ToUpper keeping the length. Any
            /// exception ends the loop and keeps the sites added so far.
            /// </summary>
            internal string sitelist
            {
                get
                {
                    return _sitelist;
                }
                set
                {
                    _sitelist = value;
                    // Reset before parsing, so a null or empty value yields an empty list, never
                    // null.
                    sites = new List<Site>();
                    if (!String.IsNullOrEmpty(value))
                    {
                        try
                        {
                            string testvalue = (_sitelist??"").ToUpper();
                            string realvalue = _sitelist??"";
                            while (testvalue.Contains("</SITE>"))
                            {
                                // Cuts through the end of the closing tag; 7 is the length of
                                // "</SITE>". With "<site>A</site><site>B</site>" the tag starts at
                                // index 7, so the first chunk is the 14 characters
                                // "<site>A</site>".
                                string sitestring = realvalue.Substring(0, testvalue.IndexOf("</SITE>") + 7);
                                // Both copies lose the same number of characters, so their indexes
                                // stay aligned for the next search. Text after the last closing
                                // tag is never parsed.
                                testvalue = testvalue.Remove(0, sitestring.Length);
                                realvalue = realvalue.Remove(0, sitestring.Length);
                                Site newsite = new Site();
                                // Each chunk also carries any text that came before its opening
                                // tag, such as whitespace between sites.
                                newsite.DeSerialize(sitestring);
                                sites.Add(newsite);
                            }
                        }
                        catch { }
                    }
                }
            }
        }
        /// <summary>
        /// Same structure as GetUserClientSiteReply, splitting ClientList into Client objects.
        /// </summary>
        public class GetUserClientsReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            /// <summary>
            /// Backing store for ClientList; Clear writes it directly without triggering a parse.
            /// </summary>
            internal string _ClientList;
            public List<Client> clients;
            public string senddata;
            public string recvdata;
            public GetUserClientsReply()
            {
                Clear();
            }
            internal void DeSerialize(string xml)
            {
                response = Utility.XMLExtract(xml, "response");
                responsecode = Utility.XMLExtract(xml, "responsecode");
                description = Utility.XMLExtract(xml, "description");
                responseurl = Utility.XMLExtract(xml, "responseurl");
                // Assigned through the property so that clients is rebuilt from the extracted
                // text.
                ClientList = Utility.XMLExtract(xml, "ClientList");
            }
            internal string ClientList
            {
                get
                {
                    return _ClientList;
                }
                set
                {
                    _ClientList = value;
                    clients = new List<Client>();
                    // A null or empty value leaves clients as the empty list created just above.
                    if (!String.IsNullOrEmpty(value))
                    {
                        // Exceptions are swallowed, leaving the clients parsed before the failure.
                        try
                        {
                            string testvalue = (_ClientList ?? "").ToUpper();
                            string realvalue = _ClientList ?? "";
                            while (testvalue.Contains("</CLIENT>"))
                            {
                                // 9 is the length of "</CLIENT>". For example,
                                // "<client>X</client>" has the tag at index 9 and yields an
                                // 18-character chunk.
                                string clientstring = realvalue.Substring(0, testvalue.IndexOf("</CLIENT>") + 9);
                                // Both copies shrink by the same length to keep their indexes
                                // aligned.
                                testvalue = testvalue.Remove(0, clientstring.Length);
                                realvalue = realvalue.Remove(0, clientstring.Length);
                                Client newclient = new Client();
                                newclient.DeSerialize(clientstring);
                                clients.Add(newclient);
                            }
                        }
                        catch { }
                    }
                }
            }
            /// <summary>
            /// Writes _ClientList directly and rebuilds clients itself, so no parsing happens on
            /// reset.
            /// </summary>
            public void Clear()
            {
                response = "";
                responsecode = "";
                description = "";
                responseurl = "";
                _ClientList = "";
                clients = new List<Client>();
                senddata = "";
                recvdata = "";
            }
        }
    }
}
