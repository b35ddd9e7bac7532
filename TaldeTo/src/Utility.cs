/*
 * Collects helpers for posting to an HTTP service, pulling values out of tag-delimited replies and
 * converting text forgivingly. Each Http* method sends a UTF-8 body. It then either fills a
 * reply's response, responseurl, responsecode and description from elements found by XMLExtract,
 * or returns the raw text or a decoded image. Failures it catches are folded into the same reply
 * through the FakeReply helpers. Synchronous posts use HttpWebRequest and async ones a new
 * HttpClient from GetHttpClient, and all of them first rewrite the process-wide
 * ServicePointManager.SecurityProtocol. Small builders assemble form and XML bodies, and the
 * safe_str_to_* converters return a caller-given default on unparsable input.
 */
using System;
using System.Net.Http;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Threading;
using System.Collections.Generic;
using System.Reflection;

namespace TaldeTo
{
    /// <summary>
    /// Holds no fields; the only state its methods touch across calls is
    /// ServicePointManager.SecurityProtocol. The synchronous posts set it to TLS 1.0 through 1.2
    /// and the async posts narrow it to TLS 1.2 alone, so whichever call ran last decides the
    /// setting for later connections that rely on it.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// States of the character-by-character scanner in XMLExtractAll: outside any element,
        /// inside a start tag's name, inside element text, just after a '&lt;' met in text, and
        /// inside an end tag.
        /// </summary>
        private enum parse_mode
        {
            none = 0,
            starttag = 1,
            body = 2,
            probation = 3,
            endtag = 4,
        }

        public static string FormatCurrency(string value)
        {
            // Null becomes an empty string, while an empty string and the markers "na" and "n/a"
            // (exact, lower case only) pass through unchanged.
            if (value == null || value == "" || value == "na" || value == "n/a")
            {
                if (value == null) { return ""; }
                return value;
            }

            // Text that does not parse as a double falls back to zero formatted as currency in the
            // current culture, so "abc" and "0" give the same result; under en-US "12.5" gives
            // "$12.50".
            string ret = String.Format("{0:C}", 0);

            double v = 0;
            if (double.TryParse(value, out v))
            {
                ret = String.Format("{0:C}", v);
            }

            return ret;
        }



        /// <summary>
        /// Overwrites four fields of the given reply and returns that same instance, so senddata,
        /// recvdata and failure flags set earlier are kept. The string responsecode is always set
        /// to "2", which the posting methods pair with "Error".
        /// </summary>
        public static HttpPostReply FakeReply(HttpPostReply reply, string _response, string _description, string url)
        {
            reply.response = _response;
            reply.responsecode = "2";
            reply.description = _description;
            reply.responseurl = url;
            return reply;
        }

        /// <summary>
        /// Same in-place overwrite as FakeReply for the text reply, but the caller picks the
        /// numeric code: the posting methods pass 0 with "Success" and 2 with "Error".
        /// </summary>
        public static HttpPostReplyText FakeReplyText(HttpPostReplyText reply, string _response, int code, string _description, string url)
        {
            reply.response = _response;
            reply.responsecode = code;
            reply.description = _description;
            reply.responseurl = url;
            return reply;
        }

        /// <summary>
        /// Image counterpart of FakeReplyText; it does not touch datablock, so a bitmap assigned
        /// earlier stays in place.
        /// </summary>
        public static HttpPostReplyImage FakeReplyImage(HttpPostReplyImage reply, string _response, int code, string _description, string url)
        {
            reply.response = _response;
            reply.responsecode = code;
            reply.description = _description;
            reply.responseurl = url;
            return reply;
        }

        // send regular http post
        public static HttpPostReply HttpPost(string url, string postData, int timeout, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            // A timeout of 0 means 30 seconds; the value is in seconds and multiplied by 1000
            // below because HttpWebRequest.Timeout takes milliseconds, so 45 gives 45000.
            int timeout2use = timeout;
            if (timeout2use == 0) { timeout2use = 30; }

            HttpPostReply ret = new HttpPostReply();

            // senddata is recorded before anything can fail, so every reply this method returns
            // carries what was sent.
            ret.senddata = postData;

            // Process-wide setting: it applies to other requests in the program too, and the async
            // posts later in this class overwrite it with TLS 1.2 only.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            try
            {
                // When usepreconfigproxy is true the system proxy is used and the proxy argument
                // is ignored; otherwise proxy is used as given, and null means no proxy. A
                // malformed URL makes WebRequest.Create throw an exception that is not a
                // WebException, so it leaves this method.
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);

                // have to do the following to ensure use of embedded proxy (if any)
                if (usepreconfigproxy) { webrequest.Proxy = WebRequest.GetSystemWebProxy(); }
                else { webrequest.Proxy = proxy; }


                webrequest.Method = "POST";
                webrequest.Timeout = 1000 * timeout2use;

                webrequest.ContentType = "application/x-www-form-urlencoded";
                // The length is the UTF-8 byte count, not the character count, so it matches the
                // bytes written below even for non-ASCII text: "é" is one character but two bytes.
                webrequest.ContentLength = Encoding.UTF8.GetByteCount(postData);

                byte[] bytes = Encoding.UTF8.GetBytes(postData);

                Stream reqstream = webrequest.GetRequestStream();
                reqstream.Write(bytes, 0, bytes.Length);
                reqstream.Close();

                // GetResponse throws WebException for HTTP error statuses, which the catch below
                // handles, so the non-OK branch here mainly sees other success codes such as 204.
                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();

                if (webresponse != null)
                {
                    try
                    {
                        if (webresponse.StatusCode == HttpStatusCode.OK)
                        {
                            reqstream = webresponse.GetResponseStream();
                            using (StreamReader streamreader = new StreamReader(reqstream))
                            {
                                ret.recvdata = streamreader.ReadToEnd();
                                streamreader.Close();
                            }

                            // Each field is the decoded text of the first matching element in the
                            // body, or empty when it is missing, so a body not in this shape
                            // yields four empty strings rather than an error.
                            string rx = ret.recvdata;
                            ret.response = XMLExtract(rx, "response");
                            ret.responseurl = XMLExtract(rx, "responseurl");
                            ret.responsecode = XMLExtract(rx, "responsecode");
                            ret.description = XMLExtract(rx, "description");

                        }
                        else
                        {
                            ret = FakeReply(ret, "Error", "Http returned an error code of " + webresponse.StatusCode.ToString(), url);
                        }
                    }
                    finally
                    {
                        // Closing the response in finally releases the connection even if reading
                        // or extraction throws.
                        webresponse.Close();
                    }
                }
                else
                {
                    ret = FakeReply(ret, "Error", "Http returned a null response", url);
                }

            }
            catch (WebException webex)
            {
                // An HTTP error status still carries a response; its body text becomes the
                // description so the server's own error message reaches the caller.
                if (webex.Response != null)
                {
                    Stream rs = ((HttpWebResponse)webex.Response).GetResponseStream();
                    using (StreamReader sr = new StreamReader(rs))
                    {
                        ret.recvdata = sr.ReadToEnd();
                        ret = FakeReply(ret, "Error", ret.recvdata, url);
                        sr.Close();
                    }
                }
                else
                {
                    // With no response (timeout, name resolution or connection failure) the
                    // exception message is used, with a fixed fallback when it is empty.
                    string msg = webex.Message;
                    if (string.IsNullOrEmpty(msg)) { msg = "Exception in Utility.HttpPost()"; }
                    ret = FakeReply(ret, "Error", msg, url);
                }
                // postfailed is set only on this path; the success path and the non-OK branch
                // leave it as the new reply started.
                ret.postfailed = true;
                ret.postexception = webex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Same flow as HttpPost, differing only in the content type sent and the wording of its
        /// error descriptions; the same four reply fields are extracted from the answer.
        /// </summary>
        public static HttpPostReply HttpPostXML(string url, string xml, int timeout, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            int timeout2use = timeout;
            if (timeout2use == 0) { timeout2use = 30; }

            HttpPostReply ret = new HttpPostReply();

            ret.senddata = xml;

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            try
            {
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);

                // have to do the following to ensure use of embedded proxy (if any)
                if (usepreconfigproxy) { webrequest.Proxy = WebRequest.GetSystemWebProxy(); }
                else { webrequest.Proxy = proxy; }


                webrequest.Method = "POST";
                webrequest.Timeout = 1000 * timeout2use;

                webrequest.ContentType = "txt/xml";
                webrequest.ContentLength = Encoding.UTF8.GetByteCount(xml);

                byte[] bytes = Encoding.UTF8.GetBytes(xml);

                Stream reqstream = webrequest.GetRequestStream();
                reqstream.Write(bytes, 0, bytes.Length);
                reqstream.Close();

                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();

                if (webresponse != null)
                {
                    try
                    {
                        if (webresponse.StatusCode == HttpStatusCode.OK)
                        {
                            reqstream = webresponse.GetResponseStream();
                            using (StreamReader streamreader = new StreamReader(reqstream))
                            {
                                ret.recvdata = streamreader.ReadToEnd();
                                streamreader.Close();
                            }

                            string rx = ret.recvdata;
                            ret.response = XMLExtract(rx, "response");
                            ret.responseurl = XMLExtract(rx, "responseurl");
                            ret.responsecode = XMLExtract(rx, "responsecode");
                            ret.description = XMLExtract(rx, "description");

                        }
                        else
                        {
                            ret = FakeReply(ret, "Error", "Http (xml) returned an error code of " + webresponse.StatusCode.ToString(), url);
                        }
                    }
                    finally
                    {
                        webresponse.Close();
                    }
                }
                else
                {
                    ret = FakeReply(ret, "Error", "Http (xml) returned a null response", url);
                }

            }
            catch (WebException webex)
            {
                if (webex.Response != null)
                {
                    Stream rs = ((HttpWebResponse)webex.Response).GetResponseStream();
                    using (StreamReader sr = new StreamReader(rs))
                    {
                        ret.recvdata = sr.ReadToEnd();
                        ret = FakeReply(ret, "Error", ret.recvdata, url);
                        sr.Close();
                    }
                }
                else
                {
                    string msg = webex.Message;
                    if (string.IsNullOrEmpty(msg)) { msg = "Exception in Utility.HttpPostXML()"; }
                    ret = FakeReply(ret, "Error", msg, url);
                }
                ret.postfailed = true;
                ret.postexception = webex.Message;
            }

            return ret;
        }
        
        /// <summary>
        /// Returns each whole element, tags included and in its original casing, for every
        /// non-overlapping pair of the named tags, matched case-insensitively through an
        /// upper-cased copy; "&lt;a&gt;1&lt;/a&gt;&lt;A&gt;2&lt;/A&gt;" with "a" gives
        /// ["&lt;a&gt;1&lt;/a&gt;", "&lt;A&gt;2&lt;/A&gt;"].
        /// </summary>
        public static List<string> XMLExtractMulti(string xml, string tagname)
        {
            List<string> ret = new List<string>();

            // Only bare tags match: "<item id=1>" is not found for "item" because the search looks
            // for "<ITEM>" exactly.
            string tag = "<" + tagname.ToUpper() + ">";
            string end = "</" + tagname.ToUpper() + ">";
            string upper = xml.ToUpper();
            string orig = xml;

            int ptr = upper.IndexOf(tag);
            while (ptr >= 0)
            {
                // The end is searched from the start tag onward, so an element of the same name
                // nested inside ends at the inner closing tag; an opening tag with no closing tag
                // after it stops the scan and is not returned.
                int endptr = upper.IndexOf(end, ptr);
                if (endptr < 0) { break; }

                string extracted = orig.Substring(ptr, (endptr + end.Length - ptr));
                ret.Add(extracted);

                // Scanning resumes after the closing tag, so matches never overlap.
                ptr = upper.IndexOf(tag, endptr + end.Length);
            }

            return ret;
        }


        /// <summary>
        /// Reads the whole stream as text, letting StreamReader detect a byte-order mark; any
        /// exception, including one from a null stream, is swallowed and yields an empty string.
        /// </summary>
        public static string ReadResponseStream(Stream response)
        {
            string ret = "";

            try
            {
                var rdr = new StreamReader(response, true);
                ret = rdr.ReadToEnd();
                rdr.Dispose();
            }
            catch { }

            return ret;
        }



        /// <summary>
        /// Builds a new HttpClient for each call. An explicit proxy wins; otherwise
        /// usepreconfigproxy selects the system proxy, and with neither the client uses its default
        /// handler. This precedence is the reverse of the synchronous posts, where
        /// usepreconfigproxy overrides the proxy argument.
        /// </summary>
        private static HttpClient GetHttpClient(IWebProxy proxy, bool usepreconfigproxy)
        {
            HttpClient hc;

            HttpClientHandler handler = new HttpClientHandler();

            // have to do the following to ensure use of embedded proxy (if any)
            if (proxy != null)
            {
                handler = new HttpClientHandler();
                handler.Proxy = proxy;
                hc = new HttpClient(handler);
            }
            else
            {
                if (usepreconfigproxy)
                {
                    handler = new HttpClientHandler();
                    handler.Proxy = WebRequest.GetSystemWebProxy();
                    hc = new HttpClient(handler);
                }
                else { hc = new HttpClient(); }
            }
            return hc;
        }

        /// <summary>
        /// Async version of HttpPost: timeout is in seconds with a default of 60 and no
        /// zero-means-30 rule. Any non-success status makes EnsureSuccessStatusCode throw, and the
        /// general catch turns that into an error reply whose description is the exception message
        /// rather than the server's body.
        /// </summary>
        public static async Task<HttpPostReply> HttpPostAsync(string url, string postData, int timeout = 60, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            HttpPostReply ret = new HttpPostReply();

            ret.senddata = postData;

            try
            {

                // to get rest, we need tls1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


                HttpClient client = GetHttpClient(proxy, usepreconfigproxy);
                client.Timeout = new TimeSpan(0, 0, timeout);

                Uri uri = new Uri(url);
                var orporstring = new StringContent(postData);
                orporstring.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                var response = await client.PostAsync(uri, orporstring);

                response.EnsureSuccessStatusCode();

                // returncontent refers to the same object as ret, so the body lands in
                // ret.recvdata.
                var returncontent = ret;
                returncontent.recvdata = await response.Content.ReadAsStringAsync();


                string rx = ret.recvdata;
                ret.response = XMLExtract(rx, "response");
                ret.responseurl = XMLExtract(rx, "responseurl");
                ret.responsecode = XMLExtract(rx, "responsecode");
                ret.description = XMLExtract(rx, "description");
                // Unlike the synchronous posts, success explicitly sets postfailed to false.
                ret.postfailed = false;

            }
            catch (WebException webex)
            {
                // Fills the same fields as the general catch but takes the description from the
                // error response body.
                ret.response = "Error";
                ret.responsecode = "2";
                ret.description = ReadResponseStream(webex.Response.GetResponseStream());
                ret.postfailed = true;
                ret.postexception = webex.Message;
            }
            catch (Exception ex)
            {
                // Other failures, including HttpClient timeouts and the exception from
                // EnsureSuccessStatusCode, end here with responsecode "2".
                string msg = ex.Message;
                if (string.IsNullOrEmpty(msg)) { msg = "Exception in Utility.HttpPost()"; }

                ret.response = "Error";
                ret.responsecode = "2";
                ret.description = msg;
                ret.postfailed = true;
                ret.postexception = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Posts form data and returns the raw body instead of parsing reply elements. A 200 reply
        /// becomes "Success", code 0, description "OK", with the body also copied into datablock;
        /// other replies become "Error", code 2, with the body as description. A timeout of 0 means
        /// 30 seconds.
        /// </summary>
        public static HttpPostReplyText HttpPostText(string url, string postData, int timeout, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            int timeout2use = timeout;
            if (timeout2use == 0) { timeout2use = 30; }

            HttpPostReplyText ret = new HttpPostReplyText();
            ret.Clear();

            ret.senddata = postData;

            try
            {
                // ok on default or windows 7.1 or newer
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);

                // have to do the following to ensure use of embedded proxy (if any)
                if (usepreconfigproxy) { webrequest.Proxy = WebRequest.GetSystemWebProxy(); }
                else { webrequest.Proxy = proxy; }


                webrequest.Method = "POST";
                webrequest.Timeout = 1000 * timeout2use;
                webrequest.ContentType = "application/x-www-form-urlencoded";
                webrequest.ContentLength = Encoding.UTF8.GetByteCount(postData);

                byte[] bytes = Encoding.UTF8.GetBytes(postData);

                Stream reqstream = webrequest.GetRequestStream();
                reqstream.Write(bytes, 0, bytes.Length);
                reqstream.Close();

                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();

                if (webresponse != null)
                {
                    try
                    {
                        // The body is read before the status check so both branches can use it; a
                        // failed read leaves "No Data Received" in recvdata, which on a 200 reply
                        // then becomes the datablock.
                        reqstream = webresponse.GetResponseStream();
                        try
                        {
                            using (StreamReader streamreader = new StreamReader(reqstream))
                            {
                                ret.recvdata = streamreader.ReadToEnd();
                                streamreader.Close();
                            }
                        }
                        catch { ret.recvdata = "No Data Received"; }

                        if (webresponse.StatusCode == HttpStatusCode.OK)
                        {
                            ret = FakeReplyText(ret, "Success", 0, "OK", url);
                            ret.datablock = ret.recvdata;
                        }
                        else
                        {
                            ret = FakeReplyText(ret, "Error", 2, ret.recvdata, url);
                        }
                    }
                    finally
                    {
                        webresponse.Close();
                    }
                }
                else
                {
                    ret = FakeReplyText(ret, "Error", 2, "Http returned a null response", url);
                }

            }
            catch (WebException webex)
            {
                // HTTP error statuses arrive here as WebException; their body becomes the
                // description, as in HttpPost.
                if (webex.Response != null)
                {
                    Stream rs = ((HttpWebResponse)webex.Response).GetResponseStream();
                    using (StreamReader sr = new StreamReader(rs))
                    {
                        ret.recvdata = sr.ReadToEnd();
                        ret = FakeReplyText(ret, "Error", 2, ret.recvdata, url);
                        sr.Close();
                    }
                }
                else
                {
                    string msg = webex.Message;
                    if (string.IsNullOrEmpty(msg)) { msg = "Exception in Utility.HttpPostText()"; }
                    ret = FakeReplyText(ret, "Error", 2, msg, url);
                }
                ret.postfailed = true;
                ret.postexception = webex.Message;
            }

            return ret;
        }


        /// <summary>
        /// Async counterpart of HttpPostText built on GetHttpClient. The reply is not cleared
        /// first, and non-2xx statuses go through EnsureSuccessStatusCode to the general catch, so
        /// there the description is the exception message, not the server's body.
        /// </summary>
        public static async Task<HttpPostReplyText> HttpPostTextAsync(string url, string postData, int timeout = 60, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            HttpPostReplyText ret = new HttpPostReplyText();
            ret.senddata = postData;

            try
            {

                // to get rest, we need tls1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


                HttpClient client = GetHttpClient(proxy, usepreconfigproxy);
                client.Timeout = new TimeSpan(0, 0, timeout);

                Uri uri = new Uri(url);
                var orporstring = new StringContent(postData);
                orporstring.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                var response = await client.PostAsync(uri, orporstring);

                response.EnsureSuccessStatusCode();

                var returncontent = ret;
                returncontent.recvdata = await response.Content.ReadAsStringAsync();

                // After EnsureSuccessStatusCode only 2xx codes reach this test, so the Error
                // branch handles 2xx codes other than 200, such as 204.
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    ret = FakeReplyText(ret, "Success", 0, "OK", url);
                    ret.datablock = ret.recvdata;
                }
                else
                {
                    ret = FakeReplyText(ret, "Error", 2, ret.recvdata, url);
                }

            }
            catch (WebException webex)
            {
                ret.response = "Error";
                ret.responsecode = 2;
                ret.description = ReadResponseStream(webex.Response.GetResponseStream());
                ret.postfailed = true;
                ret.postexception = webex.Message;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                if (string.IsNullOrEmpty(msg)) { msg = "Exception in Utility.HttpPostTextAsync()"; }

                ret.response = "Error";
                ret.responsecode = 2;
                ret.description = msg;
                ret.postfailed = true;
                ret.postexception = ex.Message;
            }

            return ret;
        }
        


        /// <summary>
        /// Posts form data and expects an image back. A 200 reply whose Content-Type contains
        /// "image" in any case is decoded into a Bitmap stored in datablock; any other reply is
        /// read as text and returned as an error with that text as description. A timeout of 0
        /// means 30 seconds.
        /// </summary>
        public static HttpPostReplyImage HttpPostImage(string url, string postData, int depth = 32, int timeout = 60, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            int timeout2use = timeout;
            if (timeout2use == 0) { timeout2use = 30; }

            HttpPostReplyImage ret = new HttpPostReplyImage();
            ret.Clear();

            ret.senddata = postData;

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(url);

                // have to do the following to ensure use of embedded proxy (if any)
                if (usepreconfigproxy) { webrequest.Proxy = WebRequest.GetSystemWebProxy(); }
                else { webrequest.Proxy = proxy; }


                webrequest.Method = "POST";
                webrequest.Timeout = 1000 * timeout2use;
                webrequest.ContentType = "application/x-www-form-urlencoded";
                webrequest.ContentLength = Encoding.UTF8.GetByteCount(postData);

                byte[] bytes = Encoding.UTF8.GetBytes(postData);

                Stream reqstream = webrequest.GetRequestStream();
                reqstream.Write(bytes, 0, bytes.Length);
                reqstream.Close();

                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();

                if (webresponse != null)
                {
                    try
                    {
                        reqstream = webresponse.GetResponseStream();
                        try
                        {
                            // Both conditions must hold; a 200 reply carrying HTML or JSON takes
                            // the text branch and is reported as an error.
                            if (webresponse.ContentType.ToUpper().Contains("IMAGE") && webresponse.StatusCode == HttpStatusCode.OK)
                            {
                                try
                                {
                                    // Success is recorded before decoding; if decoding or
                                    // conversion throws, the catch overwrites it, so a decoding
                                    // failure reaches the caller as an error carrying the
                                    // exception message.
                                    ret = FakeReplyImage(ret, "Success", 0, "OK", url);
                                    // The bitmap is built from an in-memory copy of the response
                                    // stream, which stays open for the bitmap's lifetime.
                                    MemoryStream mem_stream = new MemoryStream();
                                    reqstream.CopyTo(mem_stream);
                                    mem_stream.Position = 0;
                                    Image img = Image.FromStream(mem_stream);
                                    // The decoded image is cast to Bitmap, so a format that
                                    // decodes to another Image type, such as a metafile, throws
                                    // InvalidCastException here and ends as an error.
                                    Bitmap clonebitmap = (Bitmap)img;

                                    // Depth 1, 4 and 16 convert through Clone to 1-bit indexed,
                                    // 4-bit indexed and 16-bit RGB 555; any other depth, including
                                    // the default 32, keeps the pixel format the image decoded
                                    // with.
                                    if (depth == 1) { clonebitmap = clonebitmap.Clone(new Rectangle(0, 0, clonebitmap.Width, clonebitmap.Height), PixelFormat.Format1bppIndexed); }
                                    else if (depth == 4) { clonebitmap = clonebitmap.Clone(new Rectangle(0, 0, clonebitmap.Width, clonebitmap.Height), PixelFormat.Format4bppIndexed); }
                                    else if (depth == 16) { clonebitmap = clonebitmap.Clone(new Rectangle(0, 0, clonebitmap.Width, clonebitmap.Height), PixelFormat.Format16bppRgb555); }
                                    ret.datablock = clonebitmap;
                                }
                                catch (Exception ex)
                                {
                                    ret = FakeReplyImage(ret, "Error", 2, ex.Message, url);
                                }
                            }
                            else
                            {
                                using (StreamReader streamreader = new StreamReader(reqstream))
                                {
                                    ret.recvdata = streamreader.ReadToEnd();
                                    ret = FakeReplyImage(ret, "Error", 2, ret.recvdata, url);
                                    streamreader.Close();
                                }
                            }
                        }
                        catch { ret.recvdata = "No Data Received"; ret = FakeReplyImage(ret, "Error", 2, ret.recvdata, url); }

                    }
                    finally
                    {
                        webresponse.Close();
                    }
                }
                else
                {
                    ret = FakeReplyImage(ret, "Error", 2, "Http returned a null response", url);
                }

            }
            catch (WebException webex)
            {
                // As in HttpPost, an error status arrives as WebException and its body becomes the
                // description.
                if (webex.Response != null)
                {
                    Stream rs = ((HttpWebResponse)webex.Response).GetResponseStream();
                    using (StreamReader sr = new StreamReader(rs))
                    {
                        ret.recvdata = sr.ReadToEnd();
                        ret = FakeReplyImage(ret, "Error", 2, ret.recvdata, url);
                        sr.Close();
                    }
                }
                else
                {
                    string msg = webex.Message;
                    if (string.IsNullOrEmpty(msg)) { msg = "Exception in Utility.HttpPostText()"; }
                    ret = FakeReplyImage(ret, "Error", 2, msg, url);
                }
                ret.postfailed = true;
                ret.postexception = webex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Async counterpart of HttpPostImage that reads the whole body as bytes and decodes it
        /// without checking the Content-Type, so a non-image 200 reply fails in Image.FromStream
        /// and returns as an error carrying that exception's message. senddata is not recorded, and
        /// non-2xx statuses reach the general catch through EnsureSuccessStatusCode.
        /// </summary>
        public static async Task<HttpPostReplyImage> HttpPostImageAsync(string url, string postData, int depth = 32, int timeout = 60, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            HttpPostReplyImage ret = new HttpPostReplyImage();
            try
            {

                // to get rest, we need tls1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;


                HttpClient client = GetHttpClient(proxy, usepreconfigproxy);
                client.Timeout = new TimeSpan(0, 0, timeout);

                Uri uri = new Uri(url);
                var orporstring = new StringContent(postData);
                orporstring.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                var response = await client.PostAsync(uri, orporstring);

                response.EnsureSuccessStatusCode();

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        ret = FakeReplyImage(ret, "Success", 0, "OK", url);
                        var byte_stream = await response.Content.ReadAsByteArrayAsync();

                        byte[] b0;
                        b0 = byte_stream;

                        // The MemoryStream wraps the downloaded array and is not disposed, since
                        // GDI+ may read from the source stream for the lifetime of an image
                        // created from it.
                        var mem_stream = new MemoryStream(b0);
                        Image img = Image.FromStream(mem_stream);
                        Bitmap clonebitmap = (Bitmap)img;

                        if (depth == 1) { clonebitmap = clonebitmap.Clone(new Rectangle(0, 0, clonebitmap.Width, clonebitmap.Height), PixelFormat.Format1bppIndexed); }
                        else if (depth == 4) { clonebitmap = clonebitmap.Clone(new Rectangle(0, 0, clonebitmap.Width, clonebitmap.Height), PixelFormat.Format4bppIndexed); }
                        else if (depth == 16) { clonebitmap = clonebitmap.Clone(new Rectangle(0, 0, clonebitmap.Width, clonebitmap.Height), PixelFormat.Format16bppRgb555); }
                        ret.datablock = clonebitmap;
                    }
                    catch (Exception ex)
                    {
                        ret = FakeReplyImage(ret, "Error", 2, ex.Message, url);
                    }
                }
                else
                {
                    // Reached only for 2xx codes other than 200; the body text becomes the error
                    // description.
                    var responcecontent = await response.Content.ReadAsStringAsync();
                    string description = responcecontent;
                    ret = FakeReplyImage(ret, "Error", 2, description, url);
                }



            }
            catch (WebException webex)
            {
                ret.response = "Error";
                ret.responsecode = 2;
                ret.description = ReadResponseStream(webex.Response.GetResponseStream());
                ret.postfailed = true;
                ret.postexception = webex.Message;
            }
            catch (Exception ex)
            {
                string msg = ex.Message;
                if (string.IsNullOrEmpty(msg)) { msg = "Exception in Utility.HttpPostTextAsync()"; }

                ret.response = "Error";
                ret.responsecode = 2;
                ret.description = msg;
                ret.postfailed = true;
                ret.postexception = ex.Message;
            }

            return ret;
        }


        /// <summary>
        /// Escapes the five XML special characters, mapping null to an empty string. '&amp;' is
        /// replaced first so the ampersands introduced by the later entities are not escaped again:
        /// "a&lt;b" becomes "a&amp;lt;b", not "a&amp;amp;lt;b".
        /// </summary>
        public static string XMLEncode(string s)
        {
            string ret = s == null ? "" : s;

            ret = ret.Replace("&", "&amp;");
            ret = ret.Replace("<", "&lt;");
            ret = ret.Replace(">", "&gt;");
            ret = ret.Replace("'", "&apos;");
            ret = ret.Replace("\"", "&quot;");

            return ret;
        }

        /// <summary>
        /// Reverses XMLEncode for the same five entities and also deletes every carriage return and
        /// line feed, including those inside text, so multi-line values come back joined on one
        /// line; numeric character references are left as they are.
        /// </summary>
        public static string XMLDecode(string s)
        {
            string ret = (s == null) ? "" : s;

            ret = ret.Replace("\r", "");
            ret = ret.Replace("\n", "");
            ret = ret.Replace("&lt;", "<");
            ret = ret.Replace("&gt;", ">");
            ret = ret.Replace("&quot;", "\"");
            ret = ret.Replace("&apos;", "'");
            // "&amp;" is decoded last so a doubly encoded "&amp;lt;" becomes "&lt;" rather than
            // "<".
            ret = ret.Replace("&amp;", "&");

            return ret;
        }

        /// <summary>
        /// Thin wrapper over HttpUtility.UrlEncode, which encodes a space as '+' rather than %20.
        /// </summary>
        public static string UrlEncode(string s)
        {
            return HttpUtility.UrlEncode(s);
        }

        /// <summary>
        /// Decodes both '+' and percent escapes back to characters.
        /// </summary>
        public static string UrlDecode(string s)
        {
            return HttpUtility.UrlDecode(s);
        }

        /// <summary>
        /// Finds the first opening and first closing tag for token, ignoring case, and returns the
        /// text between them trimmed and then XML-decoded; a missing tag gives an empty string. For
        /// "&lt;Code&gt; 12 &lt;/code&gt;" and "code", the tag starts at 0, data at 6 and the end
        /// tag at 10, so the four characters " 12 " trim to "12".
        /// </summary>
        public static string XMLExtract(string raw_xml, string token)
        {
            string upper_xml = raw_xml.ToUpper();
            string tag = "<" + token.ToUpper().ToString() + ">";
            string end = "</" + token.ToUpper().ToString() + ">";

            if (upper_xml.Contains(tag) && upper_xml.Contains(end))
            {
                int startpos = upper_xml.IndexOf(tag);
                int datapos = startpos + tag.Length;
                // The end tag is searched from the start of the document, not from the start tag,
                // so the first closing tag anywhere decides the span; an element holding a nested
                // element of the same name ends at the inner closing tag.
                int endpos = upper_xml.IndexOf(end);
                int datalen = (endpos - datapos);
                // A zero or negative length, as with "<a></a>" or a closing tag placed before the
                // opening one, returns an empty string instead of calling Substring.
                if (datalen > 0) { return XMLDecode(raw_xml.Substring(datapos, datalen).Trim()); }
                else { return string.Empty; }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Missing, empty or non-integer content all give 0, so callers cannot tell an absent field
        /// from a real zero.
        /// </summary>
        public static int XMLExtractI(string raw_xml, string token)
        {
            // extract as a string first, converting possible entities
            string s = XMLExtract(raw_xml, token);

            // determine if we can cast it as int
            int ret = 0;
            if (!(int.TryParse(s, out ret))) { ret = 0; }
            return ret;
        }

        /// <summary>
        /// Returns null for a missing or unparsable date; parsing follows the current culture, so
        /// day-month order in numeric dates depends on it.
        /// </summary>
        public static DateTime? XMLExtractNullableDate(string raw_xml, string token)
        {
            // extract as a string first, converting possible entities
            string s = XMLExtract(raw_xml, token);

            // determine if we can cast it as the Date
            DateTime? ret = null;
            DateTime dt;
            if (!string.IsNullOrEmpty(s) && DateTime.TryParse(s, out dt))
            {
                ret = dt;
            }
            return ret;
        }

        // return dictionary for a pipe delimited, matched name=value pairs
        public static Dictionary<string,string> PipeDelimitedMatchedPairs2Dictionary(string src)
        {
            // Splits on '|' and then each piece at its first '=', so values may contain '=' but
            // not '|': "a=1|b=x=y|junk" gives a→"1" and b→"x=y", and the piece without '=' is
            // dropped. Keys are not trimmed, an empty key is allowed, and a repeated key makes
            // Dictionary.Add throw ArgumentException.
            Dictionary<string, string> ret = new Dictionary<string, string>();

            string[] pairs = src.Split('|');
            foreach(string pair in pairs)
            {
                if (pair.Contains("="))
                {
                    string key = pair.Substring(0, pair.IndexOf('='));
                    string value = pair.Substring(pair.IndexOf('=') + 1);
                    ret.Add(key, value);
                }
            }
            return ret;
        }

        public static string Dictionary2PipeDelimitedMatchedPairs(Dictionary<string,string> src)
        {
            // Inverse of PipeDelimitedMatchedPairs2Dictionary with no escaping, so a value
            // containing '|' or a key containing '=' does not survive a round trip; entries appear
            // in the dictionary's enumeration order.
            string ret = "";

            foreach(KeyValuePair<string,string> entry in src)
            {
                if (ret.Length > 0) { ret += "|"; }
                ret += entry.Key + "=" + entry.Value;
            }

            return ret;
        }

        // extract all raw data from XML into Dictionary. Raw data NOT XML decoded.
        public static void XMLExtractAll(string raw_xml, Dictionary<string, string> userfields, List<string> fields2skip)
        {
            // Adds a pair to userfields each time a start tag is followed by text and then "</",
            // using the trimmed tag and trimmed body. For "<r><a>1</a><b>2</b></r>" it adds a→"1"
            // and b→"2": the '<' after "<r>" enters probation and 'a' restarts a start tag. The
            // closing "</r>", met outside a body, reads as a start tag whose '/' is ignored, so
            // enclosing elements never produce an entry.
            parse_mode mode = parse_mode.none;
            string tag = "";
            string body = "";

            foreach (char c in raw_xml.ToCharArray())
            {
                if (c == '<')
                {
                    switch (mode)
                    {
                        case parse_mode.none:
                            mode = parse_mode.starttag;
                            tag = "";
                            body = "";
                            break;
                        // A '<' inside a body is not yet known to start an end tag; probation
                        // waits for a following '/'. Any other character in probation begins a
                        // new start tag with that character.
                        case parse_mode.body:
                            mode = parse_mode.probation;
                            break;
                        default:
                            break;
                    }
                }
                else if (c == '/')
                {
                    switch (mode)
                    {
                        case parse_mode.probation:
                            // end tag identified
                            mode = parse_mode.endtag;
                            // fields2skip is matched against the upper-cased, untrimmed tag, so
                            // its entries must be upper case to take effect. Attributes stay part
                            // of the tag, so "<a id=1>x</a>" is stored under "a id=1", and a
                            // repeated leaf name makes Dictionary.Add throw. A skipped tag leaves
                            // tag and body set until the next '<' from none resets them.
                            if (!(fields2skip.Contains(tag.ToUpper())))
                            {
                                userfields.Add(tag.Trim(), body.Trim());
                                tag = "";
                                body = "";
                            }
                            break;
                        // A '/' inside text is kept, while a '>' inside text is dropped because
                        // the '>' branch ignores body mode.
                        case parse_mode.body:
                            body += c;
                            break;
                        // Outside body and probation a '/' is ignored; in a start tag this turns a
                        // self-closing "<a/>" into an ordinary start tag "a".
                        default:
                            break;
                    }
                }
                else if (c == '>')
                {
                    switch (mode)
                    {
                        case parse_mode.starttag:
                            // this is the end of the start tag
                            mode = parse_mode.body;
                            break;
                        case parse_mode.endtag:
                            // this is the end of the end tag
                            mode = parse_mode.none;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (mode)
                    {
                        case parse_mode.starttag:
                            // collecting tag name
                            tag += c;
                            break;
                        case parse_mode.body:
                            // collecting body
                            body += c;
                            break;
                        case parse_mode.probation:
                            // not an end tag, so this begins a new start tag
                            mode = parse_mode.starttag;
                            tag = c.ToString();
                            body = "";
                            break;
                        // Characters met with no element open, or inside an end tag's name, are
                        // discarded.
                        default:
                            break;
                    }
                }
            }
        }


        public static string parameters(string parameter)
        {
            // Whitespace-only text counts as empty here and in the builders below, giving an empty
            // string; any other value is returned unchanged.
            if (!string.IsNullOrEmpty(parameter) && parameter.Trim().Length > 0) { return parameter; }
            return "";
        }

        public static string and(string nextparameter)
        {
            // Prefixes '&' so pieces chain after the first: parameters("a=1") + and("b=2") +
            // and("") gives "a=1&b=2".
            if (!string.IsNullOrEmpty(nextparameter) && nextparameter.Trim().Length > 0) { return "&" + nextparameter; }
            return "";
        }

        public static string required(string fieldname, string fieldvalue)
        {
            // Always emits the field, empty when the value is blank: ("id", " ") gives "id=".
            // Values are inserted as given and are not URL-encoded here.
            if (!string.IsNullOrEmpty(fieldvalue) && fieldvalue.Trim().Length > 0) { return fieldname + "=" + fieldvalue; }
            return fieldname + "=";
        }

        public static string optional(string fieldname, string fieldvalue)
        {
            // Emits nothing for a blank value, so the field is left out entirely.
            if (!string.IsNullOrEmpty(fieldvalue) && fieldvalue.Trim().Length > 0) { return fieldname + "=" + fieldvalue; }
            return "";
        }

        public static string defaulted(string fieldname, string fieldvalue, string defaultvalue)
        {
            // A blank value is replaced by defaultvalue, which is inserted without any check.
            if (!string.IsNullOrEmpty(fieldvalue) && fieldvalue.Trim().Length > 0) { return fieldname + "=" + fieldvalue; }
            return fieldname + "=" + defaultvalue;
        }

        public static string xml(string fieldname, string fieldvalue, bool encode = true)
        {
            // With encode true XMLEncode escapes the value and turns null into empty, while encode
            // false inserts it verbatim; the field name itself is never escaped.
            if (encode) { return "<" + fieldname + ">" + XMLEncode(fieldvalue) + "</" + fieldname + ">"; }
            return "<" + fieldname + ">" + fieldvalue + "</" + fieldname + ">";
        }

        public static string optionalxml(string fieldname, string fieldvalue)
        {
            // Omits the element for a blank value; otherwise the value is always encoded.
            if (!string.IsNullOrEmpty(fieldvalue) && fieldvalue.Trim().Length > 0) { return xml(fieldname, fieldvalue); }
            return "";
        }

        public static string yesno(string s)
        {
            // Substring tests on the upper-cased text, so any value containing "1", such as "10"
            // or "ABC1", gives "yes", and every other value gives "no". A null argument throws.
            bool b = s.ToUpper().Contains("YES") || s.ToUpper().Contains("TRUE") || s.ToUpper().Contains("1");
            if (!b) { return "no"; }
            return "yes";
        }

        public static string optionalyesno(string s)
        {
            // Same substring tests for both answers, with yes winning when both match: "10"
            // contains "1" and "0" and gives "yes"; "unknown" contains "NO" and gives "no";
            // "maybe" matches neither and gives an empty string.
            bool b_yes = s.ToUpper().Contains("YES") || s.ToUpper().Contains("TRUE") || s.ToUpper().Contains("1");
            bool b_no = s.ToUpper().Contains("NO") || s.ToUpper().Contains("FALSE") || s.ToUpper().Contains("0");

            if (!b_yes && !b_no) { return ""; }
            if (!b_yes) { return "no"; }
            return "yes";
        }

        public static int safe_str_to_int(string s, int dflt)
        {
            // Blank text and text int.TryParse rejects, including values beyond the int range such
            // as "3000000000", both return dflt.
            if (!string.IsNullOrWhiteSpace(s))
            {
                int i = 0;
                if (int.TryParse(s, out i)) { return i; }
                return dflt;
            }
            return dflt;
        }

        public static DateTime safe_str_to_date(string s, DateTime dflt)
        {
            // Parses with DateTime.TryParse in the current culture, so any time part is kept; this
            // and safe_str_to_datetime behave identically.
            if (!string.IsNullOrWhiteSpace(s))
            {
                DateTime dt = dflt;
                if (DateTime.TryParse(s, out dt)) { return dt; }
                return dflt;
            }
            return dflt;
        }

        public static DateTime safe_str_to_datetime(string s, DateTime dflt)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                DateTime dt = dflt;
                if (DateTime.TryParse(s, out dt)) { return dt; }
                return dflt;
            }
            return dflt;
        }

        public static DateTime? safe_str_to_nullable_datetime(string s, DateTime? dflt)
        {
            // Blank text returns null regardless of dflt, while non-blank text that fails to parse
            // returns dflt.
            if (!string.IsNullOrWhiteSpace(s))
            {
                DateTime dt;
                if (DateTime.TryParse(s, out dt)) { return (DateTime?)dt; }
                return dflt;
            }
            return null;
        }

        public static bool safe_str_to_bool(string s, bool dflt)
        {
            if (!string.IsNullOrWhiteSpace(s))
            {
                // Wrapping the trimmed, upper-cased text in pipes makes the lookup an exact
                // whole-token match: "yes" becomes "|YES|" and is found, while "ye" becomes
                // "|YE|", matches neither list and returns dflt.
                string b = ("|" + s.Trim().ToUpper() + "|");
                string btrue = "|Y|YES|T|TRUE|1|";
                string bfalse = "|N|NO|F|FALSE|0|";

                if (btrue.Contains(b)) { return true; }
                if (bfalse.Contains(b)) { return false; }
                return dflt;
            }
            return dflt;
        }

        public static double safe_str_to_double(string s, double dflt)
        {
            // Parsing uses the current culture's number format, so which decimal separator is
            // accepted depends on it.
            if (!string.IsNullOrWhiteSpace(s))
            {
                double dbl = 0;
                if (double.TryParse(s, out dbl)) { return dbl; }
                return dflt;
            }
            return dflt;
        }

        /// <summary>
        /// Parses an amount and rounds it to the given number of decimal places; blank or
        /// unparsable text gives dflt.
        /// </summary>
        public static decimal safe_str_to_decimal(string s, decimal dflt, int decimalPlaces)
        {
            decimal d;
            // AwayFromZero rounds midpoints away from zero: 2.345 to two places gives 2.35 and
            // -2.345 gives -2.35, where the default banker's rounding would give 2.34.
            if (!string.IsNullOrWhiteSpace(s) && decimal.TryParse(s, out d)) { return Math.Round(d, decimalPlaces, MidpointRounding.AwayFromZero); }
            return dflt;
        }

        private static string DecimalPlaceNoRounding(double d, int decimalPlaces = 2)
        {
            // Truncates toward zero rather than rounding: 12.349 with two places becomes 1234.9,
            // then 1234, then 12.34. The N format adds culture-specific group separators, so
            // 1234.5 gives "1,234.50" under en-US, and a double outside the decimal range throws
            // OverflowException at the cast.
            decimal m = (decimal)d * (decimal)Math.Pow(10, decimalPlaces);
            m = Math.Truncate(m);
            d = (double)(m / (decimal)Math.Pow(10, decimalPlaces));
            return String.Format("{0:N" + Math.Abs(decimalPlaces) + "}", d);
        }

        public static string safe_str_to_amount(string s, string dflt)
        {
            // Formats any double the current culture accepts to two truncated decimal places;
            // blank or unparsable text returns dflt as given, without formatting.
            if (!string.IsNullOrWhiteSpace(s))
            {
                double dbl = 0;
                if (double.TryParse(s, out dbl)) { return DecimalPlaceNoRounding(dbl); }
                return dflt;
            }
            return dflt;
        }

        public static Enum safe_str_to_enum(string s, Type enumtype, Enum dflt)
        {
            // Enum.Parse matches names case-insensitively and also accepts numeric text, even for
            // a value with no named member; any failure, including an enumtype that is not an
            // enum, returns dflt.
            if (!string.IsNullOrWhiteSpace(s))
            {
                Enum e;
                try { e = (Enum)Enum.Parse(enumtype, s, true); }
                catch { e = dflt; }
                return e;
            }
            return dflt;
        }

        // reflect object as a querystring
        public static string ReflectGet(object obj)
        {
            // Builds name=value pairs from the object's public properties, skipping those whose
            // value converts to an empty string (null included) and escaping values with
            // Uri.EscapeDataString, so spaces become %20. An object with Name "a b" and Qty 0 can
            // give "Name=a%20b&Qty=0"; the zero is kept because "0" is not empty. Order follows
            // GetProperties, which promises none.
            string separator = "";
            string values = string.Empty;

            PropertyInfo[] properties = obj.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                // Get the value and skip empty
                string value = Convert.ToString(property.GetValue(obj, null));
                if (value != string.Empty)
                {
                    values += separator + property.Name + "=" + Uri.EscapeDataString(value);
                    // The separator becomes '&' only after the first emitted pair, so skipped
                    // properties never leave a stray '&'.
                    separator = "&";
                }
            }
            return values;
        }

        // reflect querystring as object
        public static void ReflectSet(object obj, IDictionary<string, string> queryString)
        {
            // Assigns each query value whose key names a public property, converting the string
            // with Convert.ChangeType to the property's type. The membership test trims and
            // ignores case, but GetProperty uses the key as given, so a key is applied only when
            // it matches the property name exactly; other keys and failed conversions, such as to
            // nullable or enum types, are skipped by the catch.
            PropertyInfo[] properties = obj.GetType().GetProperties();
            List<string> lstProps = new List<string>();
            foreach (PropertyInfo property in properties)
            {
                lstProps.Add(property.Name.Trim().ToUpper());
            }

            // Set properties.
          
            foreach (var querystring in queryString)
            {
                try
                { 
                    if (lstProps.Contains(querystring.Key.Trim().ToUpper()))
                    {
                        PropertyInfo property = obj.GetType().GetProperty(querystring.Key);
                        property.SetValue(obj, Convert.ChangeType(querystring.Value, property.PropertyType), null);
                    }
                }
                catch { /* ignore */ }
            }
        }
    }
}
