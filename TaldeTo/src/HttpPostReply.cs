/*
 * Three data holders record the outcome of an HTTP post: status text, code, description, URL, the
 * data sent and received, and a failure flag with exception text. They differ only in how the
 * status code is typed and whether an extra payload is text or an Image. Each class has a Clear
 * method that resets every field, so one instance can be reused across posts.
 */
using System.Windows.Forms;
using System.Net.Http;
using System.Security.Cryptography;
using System.Drawing;
using System.Xml.Schema;
using System.Net.NetworkInformation;
using static TaldeTo.HttpPostReply;

namespace TaldeTo
{
    public class HttpPostReply
    {
        public string response;
        /// <summary>
        /// In this class the status code is kept as text, unlike the int fields in the other two
        /// classes.
        /// </summary>
        public string responsecode;
        public string description;
        public string responseurl;
        public string recvdata;
        public string senddata;
        public bool postfailed;
        /// <summary>
        /// Only postexception starts as an empty string; the other string fields stay null until
        /// Clear runs.
        /// </summary>
        public string postexception = "";
        public void Clear()
        {
            response = "";
            responsecode = "";
            description = "";
            responseurl = "";
            recvdata = "";
            senddata = "";
            postfailed = false;
            postexception = "";
        }
    }

    public class HttpPostReplyText
    {
        public string response;
        public int responsecode;
        public string description;
        public string responseurl;
        public string datablock;
        public string recvdata;
        public string senddata;
        public bool postfailed;
        public string postexception = "";
        public void Clear()
        {
            response = "";
            // The value -1 is outside the HTTP status range, so it cannot be mistaken for a code
            // that was actually received.
            responsecode = -1;
            description = "";
            responseurl = "";
            datablock = "";
            recvdata = "";
            senddata = "";
            postfailed = false;
            postexception = "";
        }
    }

    public class HttpPostReplyImage
    {
        public string response;
        public int responsecode;
        public string description;
        public string responseurl;
        public Image datablock;
        public string recvdata;
        public string senddata;
        public bool postfailed;
        public string postexception = "";
        public void Clear()
        {
            response = "";
            responsecode = -1;
            description = "";
            responseurl = "";
            // After Clear the image payload is null, so callers must check it before drawing or
            // saving.
            datablock = null;
            recvdata = "";
            senddata = "";
            postfailed = false;
            postexception = "";
        }
    }
}
