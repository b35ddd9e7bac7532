/*
 * Wraps HTTP POST calls and the small text helpers around them. HttpPost sends a UTF-8 body and
 * reads the reply. For XML requests it pulls the response, responseurl, responsecode and
 * description tags out of the body with XMLExtract, which unescapes entities through XMLDecode.
 * Transport failures reported as WebException are folded into the HttpPostReply, with FakeReply
 * setting responsecode "2" for errors. The other methods build request text (query-string pieces
 * and XML elements escaped with XMLEncode) and turn loosely formatted strings into ints, dates,
 * booleans and amounts, using a caller-supplied default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;

namespace LanbeNix
{
    public static class HTTPLib
    {
        /// <summary>
        /// Sends postData and returns one HttpPostReply: a WebException is caught and turned into
        /// an error reply, while any other exception propagates to the caller. senddata echoes the
        /// request body, and recvdata holds the raw response text whenever a body was read.
        /// </summary>
        public static HttpPostReply HttpPost(string url, string postData, int timeout = 0, IWebProxy proxy = null, bool usepreconfigproxy = false, string reqtype = "xml")
        {
            // A timeout of 0 means the 30-second default; the value is in seconds and is turned
            // into milliseconds below, so 15 gives 15000.
            int timeoutdefault = timeout;
            if (timeoutdefault == 0)
                timeoutdefault = 30;
            HttpPostReply reply = new HttpPostReply();
            // Clearing first leaves every field an empty string rather than null, so callers can
            // read fields that a given path never sets.
            reply.Clear();
            reply.senddata = postData;
            try
            {
                // Needed because client still using .Net Framework 4.5 marked as obsolete
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(url);
                // When usepreconfigproxy is true the request keeps the proxy the runtime
                // configured; otherwise the given proxy is assigned as is, including null.
                if (!usepreconfigproxy)
                {
                    request.Proxy = proxy;
                }
                request.Method = "POST";
                request.Timeout = 1000 * timeoutdefault;
                // reqtype sets both Content-Type and Accept, e.g. "xml" gives application/xml and
                // "json" gives application/json; it also decides below whether the body is parsed.
                request.ContentType = "application/" + reqtype;
                request.Accept = "application/" + reqtype;
                // ContentLength must be the UTF-8 byte count, not the character count, so a body
                // with non-ASCII text still matches the bytes written next.
                request.ContentLength = System.Text.Encoding.UTF8.GetByteCount(postData);
                byte[] _postData = System.Text.Encoding.UTF8.GetBytes(postData);
                // The request stream is written and closed before GetResponse is called, as the
                // request requires.
                Stream stream = request.GetRequestStream();
                stream.Write(_postData, 0, _postData.Length);
                stream.Close();

                // GetResponse throws a WebException for error statuses and network failures, which
                // lands in the catch below, so only responses it returns reach this branch.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response != null)
                {
                    try
                    {
                        // Only status 200 reads the body; any other returned status becomes an
                        // error reply with recvdata left empty.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            stream = response.GetResponseStream();
                            try
                            {
                                using (StreamReader reader = new StreamReader(stream))
                                {
                                    try
                                    {
                                        reply.recvdata = reader.ReadToEnd();
                                        // For XML, each reply field is the trimmed, unescaped text
                                        // of the first matching tag, or an empty string when the
                                        // tag is missing. For other types, the body stays only in
                                        // recvdata and fixed success values are reported.
                                        if (reqtype == "xml")
                                        {
                                            string reponsetext = reply.recvdata;
                                            reply.response = XMLExtract(reponsetext, "response");
                                            reply.responseurl = XMLExtract(reponsetext, "responseurl");
                                            reply.responsecode = XMLExtract(reponsetext, "responsecode");
                                            reply.description = XMLExtract(reponsetext, "description");
                                        }
                                        else
                                        {
                                            reply.response = "SUCCESS";
                                            reply.responseurl = url;
                                            reply.responsecode = "0";
                                            reply.description = "OK";
                                        }
                                    }
                                    finally
                                    {
                                        reader.Close();
                                    }
                                }
                            }
                            finally
                            {
                                stream.Close();
                            }
                        }
                        else
                        {
                            reply = FakeReply(reply, "Error", "Http returned an error code of " + response.StatusCode.ToString(),url);
                        }
                    }
                    finally
                    {
                        response.Close();
                    }
                }
                else
                {
                    reply = FakeReply(reply, "Error", "Http returned a null response",url);
                }
            }
            catch (WebException wex)
            {
                // A WebException that carries a response, such as an HTTP 500, keeps the server's
                // error body both in recvdata and as the description.
                if (wex.Response != null)
                {
                    Stream responsestream = ((HttpWebResponse)wex.Response).GetResponseStream();
                    using (StreamReader reader = new StreamReader(responsestream))
                    {
                        try
                        {
                            reply.recvdata = reader.ReadToEnd();
                            reply = FakeReply(reply, "Error", reply.recvdata, url);
                        }
                        finally
                        {
                            reader.Close();
                        }
                    }
                    return reply;
                }
                else
                {
                    // Without a response, for example on a timeout or a failed name lookup, the
                    // exception message becomes the description, with a fixed text when that
                    // message is empty.
                    string mesg = wex.Message;
                    if (string.IsNullOrEmpty(mesg))
                        mesg = "Exception in Utility.HttpPost()";
                    reply = FakeReply(reply, "Error", mesg, url);
                    return reply;
                }
            }
            return reply;
        }

        /// <summary>
        /// Overwrites four fields of the given reply in place and returns the same instance;
        /// responsecode "2" marks the error, while recvdata and senddata are left untouched.
        /// </summary>
        public static HttpPostReply FakeReply(HttpPostReply reply, string _response, string _description, string url)
        {
            reply.response = _response;
            reply.responsecode = "2";
            reply.description = _description;
            reply.responseurl = url;
            return (reply);
        }

        /// <summary>
        /// The ampersand is replaced first so the &amp; inside the entities added afterwards is not
        /// escaped again; for example "a&lt;b &amp; c" becomes "a&amp;lt;b &amp;amp; c".
        /// </summary>
        public static string XMLEncode(string s)
        {
            string encodedXml = s;
            encodedXml = encodedXml.Replace("&", "&amp;");
            encodedXml = encodedXml.Replace("<", "&lt;");
            encodedXml = encodedXml.Replace(">", "&gt;");
            encodedXml = encodedXml.Replace("'", "&apos;");
            encodedXml = encodedXml.Replace("\"", "&quot;");
            return (encodedXml);
        }

        public static string XMLDecode(string s)
        {
            // Carriage returns and line feeds are removed outright, so a multi-line value such as
            // "a\r\nb" comes back as "ab".
            string unencodedXml = s.Replace("\r", "");
            unencodedXml = unencodedXml.Replace("\n", "");
            unencodedXml = unencodedXml.Replace("&lt;", "<");
            unencodedXml = unencodedXml.Replace("&gt;", ">");
            unencodedXml = unencodedXml.Replace("&quot;", "\"");
            unencodedXml = unencodedXml.Replace("&apos;", "'");
            // Ampersand is decoded last so "&amp;lt;" becomes the text "&lt;" rather than "<".
            unencodedXml = unencodedXml.Replace("&amp;", "&");
            return (unencodedXml);
        }

        /// <summary>
        /// Form-style URL encoding from System.Web, so a space becomes "+".
        /// </summary>
        public static string UrlEncode(string s)
        {
            return (HttpUtility.UrlEncode(s));
        }

        public static string UrlDecode(string s)
        {
            return (HttpUtility.UrlDecode(s));
        }

        /// <summary>
        /// Finds the first &lt;token&gt; and the first &lt;/token&gt; case-insensitively by
        /// searching an upper-cased copy, then cuts the value from raw_xml so it keeps its original
        /// case. Only bare tags match, so &lt;token attr="x"&gt; is not found. Example: in
        /// "&lt;a&gt;&lt;Response&gt; OK &lt;/Response&gt;&lt;/a&gt;" with token "response", the
        /// start tag is at index 3, so startpos is 13; the end tag is at 17, the length is 4, and "
        /// OK " is trimmed to "OK".
        /// </summary>
        public static string XMLExtract(string raw_xml, string token, string default_value = "")
        {
            string upper_xml = raw_xml.ToUpper();
            string starttag = "<" + token.ToUpper().ToString() + ">";
            string endtag = "</" + token.ToUpper().ToString() + ">";
            if (upper_xml.Contains(starttag)
            &&  upper_xml.Contains(endtag))
            {
                int startflag = upper_xml.IndexOf(starttag);
                int startpos = startflag + starttag.Length;
                int endpos = upper_xml.IndexOf(endtag);
                int result_length = (endpos - startpos);
                // An empty element, or an end tag that appears before the start tag, gives a
                // length of zero or less and returns default_value.
                if (result_length > 0)
                {
                    string result = raw_xml.Substring(startpos, result_length).Trim();
                    // XMLDecode also strips line breaks from the extracted value.
                    return (XMLDecode(result));
                }
                else
                {
                    return (default_value);
                }
            }
            return (default_value);
        }

        /// <summary>
        /// A missing tag and a non-integer value both give 0, so a real 0 cannot be told apart from
        /// absence.
        /// </summary>
        public static int XMLExtractI(string raw_xml, string token)
        {
            string extract = XMLExtract(raw_xml, token);
            int res = 0;
            if (!int.TryParse(extract, out res))
                res = 0;
            return (res);
        }

        /// <summary>
        /// States of the character scanner in XMLExtractAll; probation means a '&lt;' was seen
        /// inside a body and it is not yet known whether an end tag or a nested start tag follows.
        /// </summary>
        private enum parse_mode
        {
            none = 0,
            starttag = 1,
            body = 2,
            probation = 3,
            endtag = 4,
        }

        /// <summary>
        /// Scans raw_xml one character at a time and adds a pair to userfields for each element
        /// whose text is closed by an end tag. Containers are not recorded, because a child start
        /// tag replaces their name. fields2skip is checked against the upper-cased name, so it must
        /// hold upper-case names. Attributes end up inside the name, and text outside elements is
        /// dropped. Dictionary.Add throws if the same trimmed name is collected twice. Example:
        /// "&lt;b&gt; 1 &lt;/b&gt;" adds key "b" with value "1".
        /// </summary>
        public static void XMLExtractAll(string raw_xml, Dictionary<string, string> userfields, List<string> fields2skip)
        {
            parse_mode mode = parse_mode.none;
            string name = "";
            string body = "";
            foreach (char c in raw_xml.ToCharArray())
            {
                if (c == '<')
                {
                    switch (mode)
                    {
                         case parse_mode.none:
                        {
                            mode = parse_mode.starttag;
                            name = "";
                            body = "";
                        }
                        break;
                        // A '<' inside a body may open either an end tag or a nested element; the
                        // next character decides which.
                        case parse_mode.body:
                        {
                            mode = parse_mode.probation;
                        }                               
                        break;
                    }
                    continue;
                }
                if (c == '/')
                {
                    switch (mode)
                    {
                        case parse_mode.body:
                        {
                            body = body + c;
                        }
                        break;
                        // A '/' right after '<' confirms an end tag, so the collected name and
                        // body are stored here; the end tag's own name is ignored until '>'
                        // returns to the none state.
                        case parse_mode.probation:
                        {
                            mode = parse_mode.endtag;
                            if (!fields2skip.Contains(name.ToUpper()))
                            {
                                userfields.Add(name.Trim(), body.Trim());
                                name = "";
                                body = "";
                            }
                        }
                        break;
                    }
                    continue;
                }
                if (c == '>')
                {
                    switch (mode)
                    {
                        case parse_mode.starttag:
                        {
                            mode = parse_mode.body;
                        }
                        continue;
                        case parse_mode.endtag:
                        {
                            mode = parse_mode.none;
                        }  
                        continue;
                    }
                    continue;
                }
                switch (mode)
                {
                    case parse_mode.starttag:
                    {
                        name = name + c;
                    }
                    continue;
                    case parse_mode.body:
                    {
                        body = body + c;
                    }
                    continue;
                    // Any other character after '<' means a nested start tag: the outer element's
                    // name and text are discarded and this character begins the new name.
                    case parse_mode.probation:
                    {
                        mode = parse_mode.starttag;
                        name = c.ToString();
                        body = "";
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// parameters, and, required, optional and defaulted build query-string pieces. A null,
        /// empty or whitespace-only value counts as missing, while a present value is used
        /// untrimmed and without URL encoding.
        /// </summary>
        public static string parameters(string parameter)
        {
            if (string.IsNullOrEmpty(parameter))
                return ("");
            return (parameter.Trim().Length != 0 ? parameter : "");
        }

        /// <summary>
        /// Prefixes "&amp;" so the piece can follow an earlier parameter, e.g. and("b=2") gives
        /// "&amp;b=2"; a blank argument gives "" so no stray separator appears.
        /// </summary>
        public static string and(string nextparameter)
        {
            if (string.IsNullOrEmpty(nextparameter))
                return ("");
            return (nextparameter.Trim().Length != 0 ? "&" + nextparameter : "");
        }
        
        /// <summary>
        /// Always emits the field name, so a missing value gives "name=" rather than dropping the
        /// field.
        /// </summary>
        public static string required(string fieldname,string fieldvalue)
        {
            if (string.IsNullOrEmpty(fieldvalue))
                return(fieldname + "=");
            return (fieldvalue.Trim().Length != 0 ? fieldname + "=" + fieldvalue : fieldname + "=");
        }

        public static string optional(string fieldname, string fieldvalue)
        {
            if (string.IsNullOrEmpty(fieldvalue))
                return ("");
            return (fieldvalue.Trim().Length != 0 ? fieldname + "=" + fieldvalue : "");
        }

        /// <summary>
        /// A missing value falls back to defaultvalue, e.g. defaulted("n", " ", "10") gives "n=10".
        /// </summary>
        public static string defaulted(string fieldname, string fieldvalue,string defaultvalue)
        {
            if (string.IsNullOrEmpty(fieldvalue))
                return (fieldname + "=" + defaultvalue);
            return (fieldvalue.Trim().Length != 0 ? fieldname + "=" + fieldvalue : fieldname + "=" + defaultvalue);
        }

        /// <summary>
        /// Escapes the value by default; the tag name is inserted as given.
        /// </summary>
        public static string xml(string fieldname, string fieldvalue, bool encode = true)
        {
            if (encode)
                return ("<"+fieldname+">" + XMLEncode(fieldvalue) + "</" + fieldname + ">");
            return ("<"+fieldname+">" + fieldvalue + "</" + fieldname + ">");
        }

        /// <summary>
        /// Omits the element when the value is blank, or when a non-empty default_value is given
        /// and the value equals it, e.g. optionalxml("qty", "0", "0") gives "". Unlike xml,
        /// escaping is off by default, and each character in illegalcharacters is removed from the
        /// value before wrapping.
        /// </summary>
        public static string optionalxml(string fieldname, string fieldvalue, string default_value="",  bool encode = false, string illegalcharacters = "")
        {
            if (default_value == "")
            {
                if (string.IsNullOrEmpty(fieldvalue))
                    return ("");
                if (fieldvalue.Trim().Length == 0)
                    return ("");
                return (xml(fieldname, remove_illegalcharacters(fieldvalue, illegalcharacters), encode));
            }
            else
            {
                if (string.IsNullOrEmpty(fieldvalue) || fieldvalue == default_value)
                    return ("");
                if (fieldvalue.Trim().Length == 0)
                    return ("");
                return (xml(fieldname, remove_illegalcharacters(fieldvalue, illegalcharacters), encode));
            }
        }

        /// <summary>
        /// Removes every occurrence of each listed character, e.g. "a-b/c" with "-/" gives "abc".
        /// </summary>
        private static string remove_illegalcharacters(string fieldvalue, string illegalcharacters)
        {
            if (string.IsNullOrEmpty(illegalcharacters))
                return (fieldvalue);
            char[] characters = illegalcharacters.ToCharArray();
            string finalString = fieldvalue;
            foreach (char c in characters)
            {
                finalString = finalString.Replace(c.ToString(), string.Empty);
            }
            return (finalString);
        }

        /// <summary>
        /// Matches substrings, not whole words, so any value containing "1", "yes" or "true" in any
        /// case gives "yes" (e.g. "10"), and anything else, including "", gives "no".
        /// </summary>
        public static string yesno(string s)
        {
            bool is_ok = (s.ToUpper().Contains("YES") || s.ToUpper().Contains("TRUE") || s.ToUpper().Contains("1"));
            return (is_ok == false ? "no" : "yes");
        }

        /// <summary>
        /// Like yesno, but returns "" when neither a yes marker nor a no marker is found; a value
        /// with both, such as "10", counts as yes.
        /// </summary>
        public static string optionalyesno(string s)
        {
            bool is_ok = (s.ToUpper().Contains("YES") || s.ToUpper().Contains("TRUE") || s.ToUpper().Contains("1"));
            bool is_no = (s.ToUpper().Contains("NO") || s.ToUpper().Contains("FALSE") || s.ToUpper().Contains("0"));
            if (!is_ok && !is_no)
                return (""); // field is not recognised, return default
            // convert answer to yes or no
            return (is_ok == false ? "no" : "yes");
        }
           
        /// <summary>
        /// The safe_str_to_* methods return dflt instead of throwing when parsing fails, including
        /// for null or empty input, and parse with the current culture.
        /// </summary>
        public static int safe_str_to_int(string s, int dflt)
        {
            int i = 0;
            if (int.TryParse(s, out i))
                return (i);
            else
                return (dflt);
        }

        /// <summary>
        /// Keeps any time part of the parsed value, so it returns the same result as
        /// safe_str_to_datetime.
        /// </summary>
        public static DateTime safe_str_to_date(string s, DateTime dflt)
        {
            DateTime d = dflt;
            if (DateTime.TryParse(s, out d))
                return (d);
            else
                return (dflt);
        }

        public static DateTime safe_str_to_datetime(string s, DateTime dflt)
        {
            DateTime d = dflt;
            if (DateTime.TryParse(s, out d))
                return (d);
            else
                return (dflt);
        }

        /// <summary>
        /// Wrapping the value in "|" makes only whole tokens match: "ye" becomes "|YE|", which
        /// neither list contains, so dflt is returned, while " yes " becomes "|YES|" and gives
        /// true.
        /// </summary>
        public static bool safe_str_to_bool(string s, bool dflt)
        {
            string value = "|" + s.Trim().ToUpper() + "|";
            string yes = "|Y|YES|T|TRUE|1|";
            string no = "|N|NO|F|FALSE|0|";
            if (yes.Contains(value))
                return (true);
            if (no.Contains(value))
                return (false);
            return (dflt);
        }

        public static double safe_str_to_double(string s, double dflt)
        {
            double value = 0;
            if (double.TryParse(s, out value))
                return (value);
            return (dflt);
        }

        /// <summary>
        /// Truncates toward zero instead of rounding, doing the scaling in decimal: 12.349 becomes
        /// 1234.9, then 1234, then 12.34. The N format adds the current culture's group separators,
        /// so 1234.5 gives "1,234.50" under an English culture.
        /// </summary>
        private static string DecimalPlaceNoRounding(double d, int decimalPlaces = 2)
        {
            decimal m = (decimal)d * (decimal)Math.Pow(10, decimalPlaces);
            m = Math.Truncate(m);
            d = (double)(m / (decimal)Math.Pow(10, decimalPlaces));

            return String.Format("{0:N" + Math.Abs(decimalPlaces) + "}", d);
        }

        /// <summary>
        /// Returns dflt unchanged when s is not a number; otherwise returns a two-decimal string,
        /// e.g. "-3.999" gives "-3.99".
        /// </summary>
        public static string safe_str_to_amount(string s, string dflt)
        {
            double value = 0;
            if (double.TryParse(s, out value))
                return (DecimalPlaceNoRounding(value,2));
            return (dflt);
        }

    }

    /// <summary>
    /// Result of HttpPost. responsecode "2" marks an error built by FakeReply, while success values
    /// come from the server's XML or are fixed for non-XML requests.
    /// </summary>
    public class HttpPostReply
    {
        public string response;
        public string responsecode;
        public string description;
        public string responseurl;
        public string recvdata;
        public string senddata;

        public void Clear()
        {
            response = "";
            responsecode = "";
            description = "";
            responseurl = "";
            recvdata = "";
            senddata = "";
        }
    }
}
