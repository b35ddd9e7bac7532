/*
 * Builds and reads x-callback-url launch URIs. Going out, the static Transaction builders join
 * x-source, x-success and the serialized TransactionConfig and TransactionRequest into one query
 * string after a fixed scheme and ProcessTransaction path. Coming in, xCallBackUrl and the Get
 * helpers split a URI into protocol, action and decoded query values. TransactionRequest,
 * TransactionReply and TransactionConfig hold string settings with non-null defaults and move them
 * to and from query text through Utility.ReflectGet and Utility.ReflectSet; each Deserialize runs
 * ParseQueryString first. Every helper here is static and works only on the string it is given, so
 * no state is shared between calls.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace TaldeTo
{
    /// <summary>
    /// Has no instance members; it only groups the static URI helpers and the nested data classes.
    /// </summary>
    public class Launch
	{

        /// <summary>
        /// Holds the parts of one incoming launch URI; for a non-null input the constructor fills
        /// every field, leaving missing parts as empty strings or an empty dictionary.
        /// </summary>
        public class xCallBackUrl
        {
            public String protocol;
            public String action;
            public String xSource;
            public String xSuccess;

            /// <summary>
            /// Decoded query keys mapped to decoded values; stays empty when the URI has no '?'.
            /// </summary>
            public Dictionary<String, String> queryString;

            public xCallBackUrl(String uriString)
            {
                // run GetURIProtocol first, because it saves us having to remove the LaunchURI stuff from the string for that
                this.protocol = Launch.GetURIProtocol(uriString);

                this.action = Launch.GetURIAction(uriString);

                this.xSource = "";
                this.xSuccess = "";
                this.queryString = new Dictionary<string, string>();

                // ParseQueryString throws on a repeated key, so a URI such as "?a=1&a=2" makes
                // this constructor throw.
                if (uriString.Contains("?"))
                {
                    // drop everything before the '?'; ParseQueryString skips the '?' itself
                    uriString = uriString.Substring(uriString.IndexOf('?'));

                    // parse the rest
                    this.queryString = ParseQueryString(uriString);

                    // Lookups use the dictionary's default case-sensitive comparer, so "X-Success"
                    // is not picked up.
                    if (this.queryString.ContainsKey("x-success"))
                    {
                        this.xSuccess = this.queryString["x-success"];
                    }
                    if (this.queryString.ContainsKey("x-source"))
                    {
                        this.xSource = this.queryString["x-source"];
                    }
                }
            }
        }

        #region API Methods

        public static string GetEncodedLaunchUriValue(string uriString)
        {
            //remove everything before and including the '?'
            string queryString;

            if (uriString.Contains("?"))
            {
                // The +1 drops the '?' itself, so the first pair's name compares cleanly against
                // "encodedLaunchUri".
                queryString = uriString.Substring((uriString.IndexOf('?')+1));
            }
            else
            {
                queryString = uriString;
            }

            string[] pairs = queryString.Split('&');
            foreach (string pair in pairs)
            {
                // Pairs without '=' are skipped, so a bare "encodedLaunchUri" flag does not match.
                if (pair.Contains("=")) {
                    string[] nameValue = pair.Split('=');
                    if (nameValue[0] == "encodedLaunchUri")
                    {
                        if (nameValue.GetUpperBound(0) > 0)
                        {
                            return Uri.UnescapeDataString(nameValue[1]);
                        }
                        else
                        {
                            return "";
                        }
                    }
                }
            }

            // With no matching pair the query text comes back as is, still escaped, or the whole
            // input when it has no '?'.
            return queryString;
        }

        public static string GetURIProtocol(string uriString)
        {
            string ret = uriString;

            // 27 is the length of "/Protocol?encodedLaunchUri="; the strict > means the prefix is
            // only removed when at least one character follows it.
            if ((ret.Length > 27) && (ret.Substring(0,27) == "/Protocol?encodedLaunchUri="))
            {
                ret = ret.Substring(27);
            }

            // this will remove everything after the first ':'
            if (ret.Contains(":"))
            {
                int index = ret.IndexOf(":");
                ret = ret.Substring(0, index);
                return ret;
            }
            else
            {
                // Input with no ':' has no recognisable scheme and gives an empty protocol.
                return "";
            }
        }

        /// <summary>
        /// Returns the last path segment before any '?', or "" unless the URI contains
        /// "x-callback-url".
        /// </summary>
        public static string GetURIAction(string uriString)
        {
            if (uriString.Contains("x-callback-url"))
            {
                String action = String.Empty;
                String[] split = new String[0];

                // remove the protocol
                int idx = uriString.IndexOf("://") + 3;
                action = uriString.Substring(idx);

                idx = action.IndexOf('?');
                // Only the path part is split on '/'; "//x-callback-url/Login" gives ["", "",
                // "x-callback-url", "Login"], whose last element is "Login".
                split = (idx < 0 ? action : action.Substring(0, idx)).Split('/');
                // this line copes with users:////x-callback-url/Login
                action = split[split.GetUpperBound(0)] + (idx < 0 ? "" : action.Substring(idx));

                // strip away anything after a ? symbol
                idx = action.IndexOf('?');

                // The query part appended above is cut off again here, so only the segment name is
                // returned.
                if (idx > 0)
                {
                    action = action.Substring(0, idx);
                }

                return action;
            }
            else
            {
                return "";
            }
        }

        #endregion

        #region PayUrl

        /// <summary>
        /// Parses the text after the first '?' into a dictionary; with no '?', IndexOf gives -1 and
        /// the +1 makes it 0, so the whole string is parsed. Names and values are unescaped only
        /// after splitting on '&amp;' and '=', so an escaped %26 or %3D inside a value stays part
        /// of that value.
        /// </summary>
        static Dictionary<string, string> ParseQueryString(string uri)
        {
            // this is a query string with "?" working as delimiter from x-url
            int qdelim = uri.IndexOf('?') + 1;
            string qString = uri.Substring(qdelim);

            string[] q_string = qString.Split('&');
            // Capacity is the number of '&'-separated parts, which is the most entries the loop
            // can add.
            Dictionary<string, string> dic_q_string = new Dictionary<string, string>(q_string.Length);

            string[] parts_of_q_string;

            foreach (string part in q_string)
            {
                // Dictionary.Add throws ArgumentException when a name repeats, so a query with a
                // duplicate key fails here instead of keeping one value.
                parts_of_q_string = part.Split('=');

                // A part with no '=', such as "flag", is stored with an empty value.
                if (parts_of_q_string.Length == 1)
                {
                    dic_q_string.Add(Uri.UnescapeDataString(parts_of_q_string[0]), "");
                }
                else
                {
                    dic_q_string.Add(Uri.UnescapeDataString(parts_of_q_string[0]),
                    Uri.UnescapeDataString(parts_of_q_string[1]));
                }
            }
            return dic_q_string;
        }

          /// <summary>
          /// Builds the outgoing launch URI in a fixed order: x-source, x-success, then config
          /// pairs, then request pairs. Uri.EscapeDataString throws ArgumentNullException for a
          /// null xsource or xsuccess, and new Uri throws UriFormatException if the joined text is
          /// not a valid URI.
          /// </summary>
          public static Uri TransactionWithTaldeToApp(string xsource, string xsuccess, TransactionConfig config, TransactionRequest request)
        {
            // this is the url scheme for taldeTo
            string url = "";
            url = "app.taldeto.com://x-callback-url/ProcessTransaction";

            // Special LaunchUri params
            url += "?";
            url += "x-source=" + Uri.EscapeDataString(xsource);
            url += "&x-success=" + Uri.EscapeDataString(xsuccess);

            string re;
            // A null config is left out entirely, and an empty serialization is skipped so the URL
            // gets no stray '&'.
            if (config != null)
            {
                re = config.Serialize();
                if (re != "")
                {
                    url += "&" + re;
                }
            }

            // regular request object params
            if (request != null)
            {
                // Request pairs come after the config pairs, so the two parts keep the same order
                // in every URI this method builds.
                re = request.Serialize();
                if (re != "")
                {
                    url += "&" + re;
                }
            }

            // Create and return the Uri
            return new Uri(url);
        }

        /// <summary>
        /// Same as TransactionWithTaldeToApp except for the scheme, which uses hyphens instead of
        /// dots. Keep both builders in step when parameters change.
        /// </summary>
        public static Uri TransactionWithTaldeToAppWin8(string xsource, string xsuccess, TransactionConfig config, TransactionRequest request)
        {
            // multi url scheme workaround for windows  8
            string url = "";
            url = "app-taldeto-com://x-callback-url/ProcessTransaction";

            // Special LaunchUri params
            url += "?";
            // Escaping here keeps a '&' or '=' inside xsource or xsuccess from splitting the pair
            // when the receiver parses the query.
            url += "x-source=" + Uri.EscapeDataString(xsource);
            url += "&x-success=" + Uri.EscapeDataString(xsuccess);

            string re;
            if (config != null)
            {
                re = config.Serialize();
                if (re != "")
                {
                    url += "&" + re;
                }
            }

            // regular request object params
            if (request != null)
            {
                re = request.Serialize();
                if (re != "")
                {
                    url += "&" + re;
                }
            }

            // Create and return the Uri
            return new Uri(url);
        }

        /// <summary>
        /// Outgoing transaction fields; every property except the three Int32 ids is a string.
        /// </summary>
        public class TransactionRequest
        {
            #region Properties
            public String username { get; set; }
            public String password { get; set; }
            /// <summary>
            /// clientid, siteid and priceid are the only integer properties, and they default to 0.
            /// </summary>
            public Int32 clientid { get; set; }
            public Int32 siteid { get; set; }
            public Int32 priceid { get; set; }
            public String key { get; set; }
            public String transtype { get; set; }
            public String clienttransref { get; set; }
            public String amount { get; set; }
            public String gratuity { get; set; }
            public String cashback { get; set; }
            public String surcharge { get; set; }
            public String firstname { get; set; }
            public String lastname { get; set; }
            public String address { get; set; }
            public String city { get; set; }
            public String state { get; set; }
            public String zip { get; set; }
            public String country { get; set; }
            public String phone { get; set; }
            public String email { get; set; }
            public String corporatecard { get; set; }
            public String po { get; set; }
            public String salestax { get; set; }
            public String salestaxtype { get; set; }
            public String clerkname { get; set; }
            public String allow_partial { get; set; }
            public String allow_duplicates { get; set; }
            public String kiosk { get; set; }
            public String send_email { get; set; }
            public String send_cc { get; set; }
            public String send_sms { get; set; }
            public String cc_email { get; set; }
            #endregion

            // Make sure to set the defaults
            public TransactionRequest()
            {
                // Every string starts as "" and every integer as 0, so no property is null when
                // Serialize runs after only a few have been set.
                this.username = "";
                this.clientid = 0;
                this.password = "";
                this.siteid = 0;
                this.priceid = 0;
                this.key = "";
                this.kiosk = "";
                this.firstname = "";
                this.lastname = "";
                this.address = "";
                this.city = "";
                this.state = "";
                this.zip = "";
                this.country = "";
                this.phone = "";
                this.email = "";
                this.corporatecard = "";

                this.transtype = "";
                this.amount = "";

                this.clienttransref = "";
                this.po = "";
                this.salestax = "";
                this.salestaxtype = "";
                this.cashback = "";
                this.surcharge = "";
                this.gratuity = "";
                this.allow_partial = "";
                this.allow_duplicates = "";
                this.clerkname = "";

                this.send_email = "";
                this.send_cc = "";
                this.send_sms = "";
                this.cc_email = "";
            }

            // Deserialize
            public void Deserialize(string uri)
            {
                // The input may be a full URI or bare query text, because ParseQueryString reads
                // only the part after the first '?' when one is present.
                Utility.ReflectSet(this, ParseQueryString(uri));
            }

            // Serialize
            public string Serialize()
            {
                // The builders put this text after '&' and leave it out when it is empty.
                return Utility.ReflectGet(this);
            }
        }

        /// <summary>
        /// Reply fields read back from a query string; every property is a string.
        /// </summary>
        public class TransactionReply
        {
            #region Properties
            public String response { get; set; }
            public String responsecode { get; set; }
            public String description { get; set; }
            public String responseurl { get; set; }
            public String authcode { get; set; }
            public String approved { get; set; }

            public String cvv2reply { get; set; }
            public String avsreply { get; set; }
            public String gateid { get; set; }
            public String bankid { get; set; }
            public String corporatecardindicator { get; set; }
            public String invoiceno { get; set; }
            public String firstname { get; set; }
            public String lastname { get; set; }

            public String cardtype { get; set; }
            public String last4 { get; set; }
            public String expmonth { get; set; }
            public String expyear { get; set; }
            public String processor_token { get; set; }

            public String approvedhsaamt { get; set; }
            public String approvedamt { get; set; }
            public String bal { get; set; }
            public String returncheckservicecharge { get; set; }

            public String keyed { get; set; }

            public String tip { get; set; }
            public String salestax { get; set; }
            public String cashback { get; set; }
            public String surcharge { get; set; }
            #endregion

            // Make sure to set the defaults
            public TransactionReply()
            {
                // Unlike the other fields, response and approved start with non-empty values
                // instead of "".
                this.response = "Unknown";
                this.description = "";
                this.responseurl = "";
                this.responsecode = "";
                this.authcode = "";
                this.approved = "U";

                this.cvv2reply = "";
                this.avsreply = "";
                this.gateid = "";
                this.bankid = "";
                this.corporatecardindicator = "";
                this.invoiceno = "";
                this.firstname = "";
                this.lastname = "";

                this.cardtype = "";
                this.last4 = "";
                this.expmonth = "";
                this.expyear = "";
                this.processor_token = "";

                this.approvedhsaamt = "";
                this.approvedamt = "";
                this.bal = "";
                this.returncheckservicecharge = "";

                this.keyed = "";

                this.tip = "";
                this.salestax = "";
                this.cashback = "";
                this.surcharge = "";

            }

            // Serialize
            public string Serialize()
            {
                return Utility.ReflectGet(this);
            }

            public void Deserialize(string uri)
            {
                // Goes through ParseQueryString, so a repeated key in the reply text throws before
                // any property is set.
                Utility.ReflectSet(this, ParseQueryString(uri));
            }

        }

        /// <summary>
        /// Launch settings; every property name begins with cfg_.
        /// </summary>
        public class TransactionConfig
        {
            #region Properties
            public String cfg_debug { get; set; }
            public String cfg_minimumversion { get; set; }
            public String cfg_amounteditable { get; set; }
            public String cfg_invoiceeditable { get; set; }
            public String cfg_salestax { get; set; }
            public String cfg_tip { get; set; }
            public String cfg_signature { get; set; }
            public String cfg_receipt { get; set; }
            #endregion

            // Make sure to set the defaults
            public TransactionConfig()
            {
                // Each setting has a non-empty default, so a config built without changes still
                // adds all of its pairs to the launch URI.
                this.cfg_debug = "0";
                this.cfg_minimumversion = "4.0";
                this.cfg_amounteditable = "0";
                this.cfg_invoiceeditable = "0";
                this.cfg_salestax = "1";
                this.cfg_tip = "1";
                this.cfg_signature = "1";
                this.cfg_receipt = "1";
            }

            // Deserialize
            public void Deserialize(string uri)
            {
                // Uses the same parsing path as the request and reply classes.
                Utility.ReflectSet(this, ParseQueryString(uri));
            }

            // Serialize
            public string Serialize()
            {
                // The builders put this text before the request pairs.
                return Utility.ReflectGet(this);
            }
        }
        #endregion
    }

}
