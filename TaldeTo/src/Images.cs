/*
 * Wraps a set of image and receipt web endpoints. Request classes turn their public fields into
 * URL-encoded parameter strings, and each service method posts that string to statsURL plus a
 * fixed path. Reply classes hold the returned status fields and data. Connection settings live in
 * a TaldeTo reached through Parent, which the wrapper properties create on demand, so every call
 * reads the current proxy, URL and debug values at the moment it runs. Methods come in sync and
 * async pairs with identical steps, using HttpPost for replies parsed by DeSerialize, HttpPostText
 * for text or base64 payloads, and HttpPostImage for replies whose datablock becomes an Image.
 */
using System;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;

namespace TaldeTo
{
    /// <summary>
    /// Keeps no per-call state of its own beyond the endpoint paths. Every service method reads
    /// statsURL, Proxy, UsePreconfigProxy and debug through the wrappers at call time rather than
    /// at construction, so a change made between two calls takes effect on the next one.
    /// </summary>
    public class Images
    {
        /// <summary>
        /// Holds the shared connection settings. The properties below create a TaldeTo on first use
        /// when it is null, so an Images built with the parameterless constructor still has
        /// somewhere to keep its URLs, proxy and debug flag. Passing a parent through the TaldeTo
        /// constructor shares those settings with it instead.
        /// </summary>
        public TaldeTo Parent;
        /// <summary>
        /// Each of these five wrappers repeats the same null check before reading or writing.
        /// Whichever is touched first, getter or setter, decides when the default TaldeTo is made,
        /// and after that all five read and write that one object.
        /// </summary>
        public string transURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.transURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.transURL = value; } }
        public string statsURL { get { if (Parent == null) Parent = new TaldeTo(); return Parent.statsURL; } set { if (Parent == null) Parent = new TaldeTo(); Parent.statsURL = value; } }
        /// <summary>
        /// Passed, together with UsePreconfigProxy, as-is to every Utility post call below. This
        /// class never inspects either value itself, so how the two interact is decided entirely
        /// inside Utility.
        /// </summary>
        public System.Net.IWebProxy Proxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.Proxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.Proxy = value; } }
        public bool UsePreconfigProxy { get { if (Parent == null) Parent = new TaldeTo(); return Parent.UsePreconfigProxy; } set { if (Parent == null) Parent = new TaldeTo(); Parent.UsePreconfigProxy = value; } }
        /// <summary>
        /// When true, each service method copies the raw sent and received text into the reply's
        /// senddata and recvdata. When false, those fields keep the empty strings Clear gave them.
        /// </summary>
        public bool debug { get { if (Parent == null) Parent = new TaldeTo(); return Parent.debug; } set { if (Parent == null) Parent = new TaldeTo(); Parent.debug = value; } }

        /// <summary>
        /// Endpoint paths, each starting with a slash and appended to statsURL by plain string
        /// concatenation with no separator added. They are internal and not readonly, so code in
        /// the same assembly can repoint one endpoint on a single Images instance without touching
        /// the shared parent.
        /// </summary>
        internal string DownloadCheckBaseUrl = "/wswebservices/images.asmx/DownloadCheck";
        internal string DownloadSignatureBaseUrl = "/wswebservices/images.asmx/DownloadSignature";
        internal string DownloadReceiptBaseUrl = "/wswebservices/images.asmx/DownloadReceipt";
        internal string UploadCheckBaseUrl = "/wswebservices/images.asmx/UploadCheck";
        internal string UploadSignatureBaseUrl = "/wswebservices/images.asmx/UploadSignature";
        internal string UploadReceiptBaseUrl = "/wswebservices/images.asmx/UploadReceipt";
        /// <summary>
        /// The transport for each path is chosen in its method, not here. sendreceipt.asp uses
        /// HttpPost like the .asmx paths. GetEMVReceiptData.asp and GetReceiptImage.ashx switch
        /// transport on a request field. getreceipt.asp always uses the text transport, and the two
        /// remaining .ashx paths always use the image transport.
        /// </summary>
        internal string GetSignatureImageBaseUrl = "/wswebservices/GetSignatureImage.ashx";
        internal string GetReceiptBaseUrl = "/wswebservices/getreceipt.asp";
        internal string GetEMVReceiptDataBaseUrl = "/wswebservices/GetEMVReceiptData.asp";
        internal string GetReceiptImageBaseUrl = "/wswebservices/GetReceiptImage.ashx";
        internal string SendReceiptBaseUrl = "/wswebservices/sendreceipt.asp";
        internal string GetQRCodeBaseUrl = "/wswebservices/GetQRCode.ashx";

        /// <summary>
        /// Carries the credentials and the gateid whose stored check image is wanted. The same
        /// three-field shape is repeated for the receipt and signature download requests and for
        /// GetReceiptRequest.
        /// </summary>
        public class DownloadCheckRequest
        {
            public string username;
            public string password;
            public int gateid;

            /// <summary>
            /// Runs Clear so both strings start as "" instead of the null a new object would
            /// otherwise hold.
            /// </summary>
            public DownloadCheckRequest()
            {
                Clear();
            }

            /// <summary>
            /// Clear runs first so this overload starts from the same state as the parameterless
            /// one before every field is overwritten. Null arguments are stored as given, not
            /// replaced by "".
            /// </summary>
            public DownloadCheckRequest(string Username, string Password, int Gateid)
            {
                Clear();
                username = Username;
                password = Password;
                gateid = Gateid;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
            }

            /// <summary>
            /// username and gateid go through Utility.required, and password goes through
            /// Utility.defaulted with an empty-string default. Each piece after the first is
            /// wrapped in Utility.and before the whole string goes to Utility.parameters. Every
            /// value is URL-encoded first, the gateid text included, so a gateid of 0 is passed as
            /// the string "0".
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and( Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and( Utility.required("gateid", Utility.UrlEncode(gateid.ToString())) )

                );
            }
        }

        /// <summary>
        /// Same fields, defaults and parameter list as DownloadCheckRequest. Only the endpoint
        /// differs, since DownloadReceipt posts it to its own path.
        /// </summary>
        public class DownloadReceiptRequest
        {
            public string username;
            public string password;
            public int gateid;

            public DownloadReceiptRequest()
            {
                Clear();
            }

            public DownloadReceiptRequest(string Username, string Password, int Gateid)
            {
                Clear();
                username = Username;
                password = Password;
                gateid = Gateid;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
            }


            /// <summary>
            /// Builds the same username, password and gateid string as the check download, so two
            /// requests of either type with equal fields serialize identically.
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))

                );
            }
        }

        /// <summary>
        /// Same three fields again, posted by DownloadSignature to the signature download path.
        /// </summary>
        public class DownloadSignatureRequest
        {
            public string username;
            public string password;
            public int gateid;

            public DownloadSignatureRequest()
            {
                Clear();
            }

            public DownloadSignatureRequest(string Username, string Password, int Gateid)
            {
                Clear();
                username = Username;
                password = Password;
                gateid = Gateid;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
            }

            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))

                );
            }
        }

        /// <summary>
        /// Adds siteid, filetype and imagedata to the credential fields. imagedata is a string and
        /// is URL-encoded as text, so the image must already be in a string form when it is set
        /// here.
        /// </summary>
        public class UploadCheckRequest
        {
            public string username;
            public string password;
            public int siteid;
            public int gateid;
            public string filetype;
            public string imagedata;

            public UploadCheckRequest()
            {
                Clear();
            }

            public UploadCheckRequest(string Username, string Password, int Siteid, int Gateid, string Filetype, string Imagedata)
            {
                Clear();
                username = Username;
                password = Password;
                siteid = Siteid;
                gateid = Gateid;
                filetype = Filetype;
                imagedata = Imagedata;
            }

            public void Clear()
            {
                username = "";
                password = "";
                siteid = 0;
                gateid = 0;
                filetype = "";
                imagedata = "";
            }

            /// <summary>
            /// The body order is username, password, siteid, gateid, filetype, imagedata. Only
            /// password uses Utility.defaulted. Empty filetype and imagedata values are still
            /// handed to Utility.required like any others.
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("siteid", Utility.UrlEncode(siteid.ToString()))) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype))) +
                    Utility.and(Utility.required("imagedata", Utility.UrlEncode(imagedata)))

                );
            }
        }

        /// <summary>
        /// Same six fields and serialization as UploadCheckRequest, posted by UploadReceipt to its
        /// own path.
        /// </summary>
        public class UploadReceiptRequest
        {
            public string username;
            public string password;
            public int siteid;
            public int gateid;
            public string filetype;
            public string imagedata;

            public UploadReceiptRequest()
            {
                Clear();
            }

            public UploadReceiptRequest(string Username, string Password, int Siteid, int Gateid, string Filetype, string Imagedata)
            {
                Clear();
                username = Username;
                password = Password;
                siteid = Siteid;
                gateid = Gateid;
                filetype = Filetype;
                imagedata = Imagedata;
            }

            public void Clear()
            {
                username = "";
                password = "";
                siteid = 0;
                gateid = 0;
                filetype = "";
                imagedata = "";
            }

            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("siteid", Utility.UrlEncode(siteid.ToString()))) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype))) +
                    Utility.and(Utility.required("imagedata", Utility.UrlEncode(imagedata)))

                );
            }
        }

        /// <summary>
        /// Same six fields and serialization once more, posted by UploadSignature.
        /// </summary>
        public class UploadSignatureRequest
        {
            public string username;
            public string password;
            public int siteid;
            public int gateid;
            public string filetype;
            public string imagedata;

            public UploadSignatureRequest()
            {
                Clear();
            }

            public UploadSignatureRequest(string Username, string Password, int Siteid, int Gateid, string Filetype, string Imagedata)
            {
                Clear();
                username = Username;
                password = Password;
                siteid = Siteid;
                gateid = Gateid;
                filetype = Filetype;
                imagedata = Imagedata;
            }

            public void Clear()
            {
                username = "";
                password = "";
                siteid = 0;
                gateid = 0;
                filetype = "";
                imagedata = "";
            }

            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("siteid", Utility.UrlEncode(siteid.ToString()))) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype))) +
                    Utility.and(Utility.required("imagedata", Utility.UrlEncode(imagedata)))

                );
            }
        }

        /// <summary>
        /// Describes how a stored signature should be rendered: file type, size, pen width, edge,
        /// border, test mode and bit depth. depth is also read by GetSignatureImage and passed as
        /// the depth argument to the image transport, so one field shapes both the request body and
        /// the transport call.
        /// </summary>
        public class GetSignatureImageRequest
        {
            public string username;
            public string password;
            public int gateid;
            public string filetype;
            public int width;
            public int height;
            public int penwidth;
            public bool transparent;
            public int edge;
            public bool border;
            public bool testmode;
            public int depth;

            public GetSignatureImageRequest()
            {
                Clear();
            }

            /// <summary>
            /// depth is the only optional parameter and defaults to 32, the same value Clear sets,
            /// so leaving it out and clearing give the same depth.
            /// </summary>
            public GetSignatureImageRequest(string Username, string Password, int Gateid, string FileType, int Width, int Height, int PenWidth, bool Transparent, int Edge, bool Border, bool TestMode, int depth = 32)
            {
                Clear();
                username = Username;
                password = Password;
                gateid = Gateid;
                filetype = FileType;
                width = Width;
                height = Height;
                penwidth = PenWidth;
                transparent = Transparent;
                edge = Edge;
                border = Border;
                testmode = TestMode;
                this.depth = depth;
            }

            /// <summary>
            /// Not every default is zero: filetype starts as "JPG", penwidth as 1 and depth as 32.
            /// width and height start at 0 and are sent as "0".
            /// </summary>
            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                filetype = "JPG";
                width = 0;
                height = 0;
                penwidth = 1;
                transparent = false;
                edge = 0;
                border = false;
                testmode = false;
                depth = 32;
            }

            /// <summary>
            /// The three booleans are sent as "Yes" or "No", not True or False. Numbers go through
            /// ToString, so a cleared request carries width 0, height 0, penwidth 1, edge 0 and
            /// depth 32, with transparent, border and testmode all "No".
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype))) +
                    Utility.and(Utility.required("width", Utility.UrlEncode(width.ToString()))) +
                    Utility.and(Utility.required("height", Utility.UrlEncode(height.ToString()))) +
                    Utility.and(Utility.required("penwidth", Utility.UrlEncode(penwidth.ToString()))) +
                    Utility.and(Utility.required("transparent", Utility.UrlEncode(transparent ? "Yes" : "No"))) +
                    Utility.and(Utility.required("edge", Utility.UrlEncode(edge.ToString()))) +
                    Utility.and(Utility.required("border", Utility.UrlEncode(border ? "Yes" : "No"))) +
                    Utility.and(Utility.required("testmode", Utility.UrlEncode(testmode ? "Yes" : "No"))) + 
                    Utility.and(Utility.required("depth", Utility.UrlEncode(depth.ToString())))

                );
            }
        }

        /// <summary>
        /// Same three-field body as the download requests, but GetReceipt sends it through the text
        /// transport instead of HttpPost.
        /// </summary>
        public class GetReceiptRequest
        {
            public string username;
            public string password;
            public int gateid;

            public GetReceiptRequest()
            {
                Clear();
            }

            public GetReceiptRequest(string Username, string Password, int GateId)
            {
                Clear();
                username = Username;
                password = Password;
                gateid = GateId;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
            }

            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString())))

                );
            }
        }

        /// <summary>
        /// Adds clientid and xml to the usual fields. xml does double duty: it is sent in the body
        /// and it also picks the transport in GetEMVReceiptData, which calls ToLower on it, so it
        /// must not be null when that method runs.
        /// </summary>
        public class GetEMVReceiptDataRequest
        {
            public string username;
            public string clientid;
            public string password;
            public int gateid;
            public string xml;

            public GetEMVReceiptDataRequest()
            {
                Clear();
            }

            /// <summary>
            /// The last parameter has the same name as the field, so this.xml is needed to reach
            /// the field. Without it, the parameter would only be assigned to itself.
            /// </summary>
            public GetEMVReceiptDataRequest(string Username, string ClientId, string Password, int GateId, string xml)
            {
                Clear();
                username = Username;
                clientid = ClientId;
                password = Password;
                gateid = GateId;
                this.xml = xml;
            }

            public void Clear()
            {
                username = "";
                clientid = "";
                password = "";
                gateid = 0;
                xml = "";
            }

            /// <summary>
            /// For clientid, the default argument given to Utility.defaulted is chosen here. It is
            /// "0" when clientid is null or empty, and otherwise the encoded clientid itself.
            /// Example: clientid "" passes its encoded empty value with default "0", while clientid
            /// "7" passes "7" with default "7". password is placed before clientid in the body,
            /// unlike the field order.
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.defaulted("clientid", Utility.UrlEncode(clientid), String.IsNullOrEmpty(clientid) ? "0" : Utility.UrlEncode(clientid) )) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.required("xml", Utility.UrlEncode(xml)))

                );
            }
        }

        /// <summary>
        /// Rendering options for a receipt image, plus asbase64, which GetReceiptImage reads to
        /// choose between a base64 text reply and an Image reply. border is an int here, not a bool
        /// as in the signature request, so it is sent as a number rather than Yes or No. The colour
        /// and font values are strings sent as given.
        /// </summary>
        public class GetReceiptImageRequest
        {
            public string username;
            public string password;
            public int gateid;
            public string filetype;
            public int width;
            public int height;
            public int penwidth;
            public bool transparent;
            public int topedge;
            public int sideedge;
            public int border;
            public string backcolor;
            public string fontcolor;
            public string fontsize;
            public int fontstyle;
            public string fontface;
            public string asbase64;
            public int depth;

            public GetReceiptImageRequest()
            {
                Clear();
            }

            /// <summary>
            /// Takes every field by position, with depth optional at 32. The argument order follows
            /// the field declarations, so TopEdge and SideEdge come after Transparent and AsBase64
            /// is last before depth.
            /// </summary>
            public GetReceiptImageRequest(string Username, string Password, int Gateid, string FileType, int Width, int Height, int PenWidth, bool Transparent,
                int TopEdge, int SideEdge, int Border, string BackColor, string FontColor, string FontSize, int FontStyle, string FontFace, string AsBase64
                , int depth = 32)
            {
                Clear();
                username = Username;
                password = Password;
                gateid = Gateid;
                filetype = FileType;
                width = Width;
                height = Height;
                penwidth = PenWidth;
                transparent = Transparent;
                topedge = TopEdge;
                sideedge = SideEdge;
                border = Border;
                backcolor = BackColor;
                fontcolor = FontColor;
                fontsize = FontSize;
                fontstyle = FontStyle;
                fontface = FontFace;
                asbase64 = AsBase64;
                this.depth = depth;
            }

            /// <summary>
            /// Non-zero defaults are filetype "JPG", penwidth 1, topedge 2, sideedge 5 and depth
            /// 32. asbase64 starts as "0", which sends GetReceiptImage down the Image branch. The
            /// colour and font strings start empty.
            /// </summary>
            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                filetype = "JPG";
                width = 0;
                height = 0;
                penwidth = 1;
                transparent = false;
                topedge = 2;
                sideedge = 5;
                border = 0;
                backcolor = "";
                fontcolor = "";
                fontsize = "";
                fontstyle = 0;
                fontface = "";
                asbase64 = "0";
                depth = 32;
            }

            /// <summary>
            /// ToString is called on each string field before encoding and returns that same
            /// string. It needs a non-null value, so backcolor, fontcolor, fontsize, fontface and
            /// asbase64 must not be null when this runs. transparent is the only bool and becomes
            /// "Yes" or "No".
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.required("filetype", Utility.UrlEncode(filetype))) +
                    Utility.and(Utility.required("width", Utility.UrlEncode(width.ToString()))) +
                    Utility.and(Utility.required("height", Utility.UrlEncode(height.ToString()))) +
                    Utility.and(Utility.required("penwidth", Utility.UrlEncode(penwidth.ToString()))) +
                    Utility.and(Utility.required("transparent", Utility.UrlEncode(transparent ? "Yes" : "No"))) +
                    Utility.and(Utility.required("topedge", Utility.UrlEncode(topedge.ToString()))) +
                    Utility.and(Utility.required("sideedge", Utility.UrlEncode(sideedge.ToString()))) +
                    Utility.and(Utility.required("border", Utility.UrlEncode(border.ToString()))) +
                    Utility.and(Utility.required("backcolor", Utility.UrlEncode(backcolor.ToString()))) +
                    Utility.and(Utility.required("fontcolor", Utility.UrlEncode(fontcolor.ToString()))) +
                    Utility.and(Utility.required("fontsize", Utility.UrlEncode(fontsize.ToString()))) +
                    Utility.and(Utility.required("fontstyle", Utility.UrlEncode(fontstyle.ToString()))) +
                    Utility.and(Utility.required("fontface", Utility.UrlEncode(fontface.ToString()))) +
                    Utility.and(Utility.required("asbase64", Utility.UrlEncode(asbase64.ToString()))) +
                    Utility.and(Utility.required("depth", Utility.UrlEncode(depth.ToString())))

                );
            }
        }

        /// <summary>
        /// Carries only the text to be encoded. No credentials are sent for this endpoint, and the
        /// body holds a single required data parameter.
        /// </summary>
        public class GetQRCodeImageRequest
        {
            public string data;

            public GetQRCodeImageRequest()
            {
                Clear();
            }

            public GetQRCodeImageRequest(string Data)
            {
                Clear();
                data = Data;
            }

            public void Clear()
            {
                data = "";
            }


            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("data", Utility.UrlEncode(data))

                );
            }
        }

        /// <summary>
        /// Holds the gateid, three send_ flag strings, and the phone, email and copy-email values
        /// posted to sendreceipt.asp. The flags are strings rather than bools and are passed
        /// through Utility.yesno when serialized.
        /// </summary>
        public class SendReceiptRequest
        {
            public string username;
            public string password;
            public int gateid;
            public string send_sms;
            public string phone;
            public string send_email;
            public string email;
            public string send_cc;
            public string ccemail;

            public SendReceiptRequest()
            {
                Clear();
            }

            public SendReceiptRequest(string Username, string Password, int GateId, string Send_SMS, string Phone, string Send_Email, string Email, string Send_CC, string CCEmail)
            {
                Clear();
                username = Username;
                password = Password;
                gateid = GateId;
                send_sms = Send_SMS;
                phone = Phone;
                send_email = Send_Email;
                email = Email;
                send_cc = Send_CC;
                ccemail = CCEmail;
            }

            public void Clear()
            {
                username = "";
                password = "";
                gateid = 0;
                send_sms = "";
                phone = "";
                send_email = "";
                email = "";
                send_cc = "";
                ccemail = "";
            }

            /// <summary>
            /// The parameter order differs from the field order: the three send_ flags come right
            /// after password and before gateid, followed by email, phone and the copy address. The
            /// copy address is sent under the key "cc_email" while the field is named ccemail, so
            /// renaming one does not change the other.
            /// </summary>
            internal string Serialize()
            {
                return Utility.parameters(

                    Utility.required("username", Utility.UrlEncode(username)) +
                    Utility.and(Utility.defaulted("password", Utility.UrlEncode(password), "")) +
                    Utility.and(Utility.required("send_email", Utility.UrlEncode(Utility.yesno(send_email)))) +
                    Utility.and(Utility.required("send_sms", Utility.UrlEncode(Utility.yesno(send_sms)))) +
                    Utility.and(Utility.required("send_cc", Utility.UrlEncode(Utility.yesno( send_cc))) ) +
                    Utility.and(Utility.required("gateid", Utility.UrlEncode(gateid.ToString()))) +
                    Utility.and(Utility.defaulted("email", Utility.UrlEncode(email), "")) +
                    Utility.and(Utility.defaulted("phone", Utility.UrlEncode(phone), "")) +
                    Utility.and(Utility.defaulted("cc_email", Utility.UrlEncode(ccemail), ""))

                );
            }
        }

        /// <summary>
        /// Holds the status fields and the downloaded image as text. senddata and recvdata are
        /// filled only in debug mode, and DeSerialize never touches them, so the debug copies
        /// survive the parse.
        /// </summary>
        public class DownloadCheckReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string filetype;
            public string fileformat;
            public string imagedata;
            public string senddata;
            public string recvdata;

            public DownloadCheckReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.filetype = "";
                this.fileformat = "";
                this.imagedata = "";
                this.senddata = "";
                this.recvdata = "";
            }

            /// <summary>
            /// Reads each field from the raw reply by tag name with Utility.XMLExtract. It sets
            /// seven fields and leaves senddata and recvdata alone. The image arrives as the
            /// imagedata string alongside filetype and fileformat, and converting it to bytes is
            /// left to the caller.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                this.filetype = Utility.XMLExtract(xml, "filetype");
                this.fileformat = Utility.XMLExtract(xml, "fileformat");
                this.imagedata = Utility.XMLExtract(xml, "imagedata");
            }
        }

        /// <summary>
        /// Same field set and same parse as DownloadCheckReply, used by DownloadReceipt.
        /// </summary>
        public class DownloadReceiptReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string filetype;
            public string fileformat;
            public string imagedata;
            public string senddata;
            public string recvdata;

            public DownloadReceiptReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.filetype = "";
                this.fileformat = "";
                this.imagedata = "";
                this.senddata = "";
                this.recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                this.filetype = Utility.XMLExtract(xml, "filetype");
                this.fileformat = Utility.XMLExtract(xml, "fileformat");
                this.imagedata = Utility.XMLExtract(xml, "imagedata");
            }
        }

        /// <summary>
        /// Same field set and same parse again, used by DownloadSignature.
        /// </summary>
        public class DownloadSignatureReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string filetype;
            public string fileformat;
            public string imagedata;
            public string senddata;
            public string recvdata;

            public DownloadSignatureReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.filetype = "";
                this.fileformat = "";
                this.imagedata = "";
                this.senddata = "";
                this.recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                this.filetype = Utility.XMLExtract(xml, "filetype");
                this.fileformat = Utility.XMLExtract(xml, "fileformat");
                this.imagedata = Utility.XMLExtract(xml, "imagedata");
            }
        }

        /// <summary>
        /// Upload replies carry no image. They hold only the status fields and whatever the server
        /// returns under the datablock tag.
        /// </summary>
        public class UploadCheckReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;
            public string senddata;
            public string recvdata;

            public UploadCheckReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.datablock = "";
                this.senddata = "";
                this.recvdata = "";
            }

            /// <summary>
            /// Sets five fields from the body. senddata and recvdata keep the values the calling
            /// method already copied in debug mode.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                this.datablock = Utility.XMLExtract(xml, "datablock");
            }
        }

        /// <summary>
        /// Same fields and parse as UploadCheckReply, used by UploadReceipt.
        /// </summary>
        public class UploadReceiptReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;
            public string senddata;
            public string recvdata;

            public UploadReceiptReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.datablock = "";
                this.senddata = "";
                this.recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                this.datablock = Utility.XMLExtract(xml, "datablock");
            }
        }

        /// <summary>
        /// Same fields and parse again, used by UploadSignature.
        /// </summary>
        public class UploadSignatureReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public string datablock;
            public string senddata;
            public string recvdata;

            public UploadSignatureReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.datablock = "";
                this.senddata = "";
                this.recvdata = "";
            }

            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                this.datablock = Utility.XMLExtract(xml, "datablock");
            }
        }

        /// <summary>
        /// Has no DeSerialize: GetSignatureImage copies the status fields from the transport reply
        /// and puts its datablock straight into image. image starts as null from Clear.
        /// </summary>
        public class GetSignatureImageReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public Image image;
            public string senddata;
            public string recvdata;

            public GetSignatureImageReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.image = null;
                this.senddata = "";
                this.recvdata = "";
            }
        }

        /// <summary>
        /// Also filled field by field rather than parsed. GetReceipt stores the text transport's
        /// datablock in receipttext as it is.
        /// </summary>
        public class GetReceiptReply
        {
            public string response;
            public string responsecode;
            public string responseurl;
            public string description;
            public string receipttext;
            public string senddata;
            public string recvdata;

            public GetReceiptReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                responseurl = "";
                description = "";
                receipttext = "";
                senddata = "";
                recvdata = "";
            }
        }

        /// <summary>
        /// Filled in two ways by GetEMVReceiptData: parsed through DeSerialize on the XML branch,
        /// or copied field by field from the text transport on the other branch.
        /// </summary>
        public class GetEMVReceiptDataReply
        {
            public string response;
            public string responsecode;
            public string responseurl;
            public string description;
            public string receipttext;
            public string senddata;
            public string recvdata;

            public GetEMVReceiptDataReply()
            {
                Clear();
            }

            public void Clear()
            {
                response = "";
                responsecode = "";
                responseurl = "";
                description = "";
                receipttext = "";
                senddata = "";
                recvdata = "";
            }

            /// <summary>
            /// Used only on the XML branch of GetEMVReceiptData. receipttext keeps the datablock
            /// element wrapped in its own tags, not just its contents: an extracted value abc
            /// becomes &lt;datablock&gt;abc&lt;/datablock&gt;. On the text branch, receipttext
            /// instead takes the transport's datablock unchanged.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                this.receipttext = "<datablock>" +  Utility.XMLExtract(xml, "datablock") + "</datablock>";
            }
        }

        /// <summary>
        /// GetReceiptImage sets only one of image and base64, chosen by the request's asbase64
        /// value. The other keeps its Clear value, null for image and "" for base64.
        /// </summary>
        public class GetReceiptImageReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public Image image;
            public string base64;
            public string senddata;
            public string recvdata;

            public GetReceiptImageReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.image = null;
                this.base64 = "";
                this.senddata = "";
                this.recvdata = "";
            }
        }

        /// <summary>
        /// Status and info for one delivery channel. SendReceiptReply holds one of these each for
        /// email, copy email and SMS.
        /// </summary>
        public class SendReceiptResult
        {
            public string status;
            public string info;

            public SendReceiptResult()
            {
                Clear();
            }

            public void Clear()
            {
                this.status = "";
                this.info = "";
            }
        }

        /// <summary>
        /// Combines the usual status fields with three per-channel results that only DeSerialize
        /// creates.
        /// </summary>
        public class SendReceiptReply
        {
            public string response;
            public string responsecode;
            public string responseurl;
            public string description;
            public SendReceiptResult email_result;
            public SendReceiptResult cc_result;
            public SendReceiptResult sms_result;
            public string senddata;
            public string recvdata;

            public SendReceiptReply()
            {
                Clear();
            }

            /// <summary>
            /// The three result objects start null. Since only DeSerialize creates them, they stay
            /// null after a non-SUCCESS reply from SendReceipt, and callers must check before
            /// reading status or info.
            /// </summary>
            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.responseurl = "";
                this.description = "";
                this.email_result = null;
                this.cc_result = null;
                this.sms_result = null;
                this.senddata = "";
                this.recvdata = "";
            }

            /// <summary>
            /// Works in two levels. First the email_result, cc_result and sms_result blocks are
            /// extracted from the whole reply, then status and info are extracted from inside each
            /// block. A new SendReceiptResult is made for all three whatever XMLExtract returned
            /// for their blocks, so none of them is null after this runs.
            /// </summary>
            internal void DeSerialize(string xml)
            {
                this.response = Utility.XMLExtract(xml, "response");
                this.responsecode = Utility.XMLExtract(xml, "responsecode");
                this.description = Utility.XMLExtract(xml, "description");
                this.responseurl = Utility.XMLExtract(xml, "responseurl");
                string email_result = Utility.XMLExtract(xml, "email_result");
                string cc_result = Utility.XMLExtract(xml, "cc_result");
                string sms_result = Utility.XMLExtract(xml, "sms_result");
                this.email_result = new SendReceiptResult();
                this.email_result.status = Utility.XMLExtract(email_result, "status");
                this.email_result.info = Utility.XMLExtract(email_result, "info");
                this.cc_result = new SendReceiptResult();
                this.cc_result.status = Utility.XMLExtract(cc_result, "status");
                this.cc_result.info = Utility.XMLExtract(cc_result, "info");
                this.sms_result = new SendReceiptResult();
                this.sms_result.status = Utility.XMLExtract(sms_result, "status");
                this.sms_result.info = Utility.XMLExtract(sms_result, "info");
            }
        }

        /// <summary>
        /// Like the signature image reply, this is filled field by field, with image taken from the
        /// image transport's datablock.
        /// </summary>
        public class GetQRCodeImageReply
        {
            public string response;
            public string responsecode;
            public string description;
            public string responseurl;
            public Image image;
            public string senddata;
            public string recvdata;

            public GetQRCodeImageReply()
            {
                Clear();
            }

            public void Clear()
            {
                this.response = "";
                this.responsecode = "";
                this.description = "";
                this.responseurl = "";
                this.image = null;
                this.senddata = "";
                this.recvdata = "";
            }
        }

        /// <summary>
        /// Leaves Parent null; the first property access creates a TaldeTo with its own default
        /// settings.
        /// </summary>
        public Images()
        {
        }

        //Constructor with debug flag set
        public Images(bool Debug)
        {
            // Setting debug goes through the property, which creates a default TaldeTo first, so
            // this constructor always leaves Parent non-null.
            debug = Debug;
        }

        //Constructor to set custom transaction and stats URLs
        public Images(string transurl, string statsurl)
        {
            // Both setters write into the same lazily created TaldeTo. The first setter creates it
            // and the second reuses it.
            this.transURL = transurl;
            this.statsURL = statsurl;
        }

        //Constructor to set custom transaction and stats URLs and debug
        public Images(string transurl, string statsurl, bool Debug)
        {
            // Same as the two-URL constructor, then debug is written to that same parent.
            this.transURL = transurl;
            this.statsURL = statsurl;
            debug = Debug;
        }

        //Constructor to take parent class
        public Images(TaldeTo parent)
        {
            // Stores the reference as given. A null parent is allowed and is replaced by a default
            // TaldeTo on the first property access.
            this.Parent = parent;
        }

        //Download Check
        public DownloadCheckReply DownloadCheck(DownloadCheckRequest request, int timeout = 60)
        {
            // A fresh reply is built for each call, so all its strings start empty before anything
            // is copied in.
            DownloadCheckReply reply = new DownloadCheckReply();
            // statsURL is read through the wrapper, which creates a default TaldeTo here if none
            // exists yet.
            string url = statsURL + DownloadCheckBaseUrl;
            string denv = request.Serialize();
            // A timeout of 0 is taken to mean the default of 60. Any other value, negative ones
            // included, is passed on unchanged, in whatever units Utility.HttpPost uses.
            if (timeout == 0) timeout = 60;
            var httpreply = Utility.HttpPost(url, denv, timeout, Proxy, UsePreconfigProxy);
            // The raw exchange is copied before the status check, so in debug mode it is kept on
            // both the failure and the success path.
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            // The test ignores surrounding whitespace and case, so " success " counts as success.
            // Any other text, including an empty string, takes the failure branch.
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                // On failure only the four status fields are copied. imagedata, filetype and
                // fileformat stay empty, and recvdata is not parsed.
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            // On success every status field comes from the body rather than from httpreply, so
            // response then holds whatever the body's response tag contains.
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Same steps as DownloadCheck, with the post awaited. Each call builds its own reply, so
        /// concurrent calls share nothing but the parent settings.
        /// </summary>
        public async Task<DownloadCheckReply> DownloadCheckAsync(DownloadCheckRequest request, int timeout = 60)
        {
            DownloadCheckReply reply = new DownloadCheckReply();
            string url = statsURL + DownloadCheckBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostAsync(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        //Download Signature
        public DownloadSignatureReply DownloadSignature(DownloadSignatureRequest request, int timeout = 60)
        {
            DownloadSignatureReply reply = new DownloadSignatureReply();
            string url = statsURL + DownloadSignatureBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Same transport, status check and parse as DownloadCheck. Only the path and the reply
            // type change.
            var httpreply = Utility.HttpPost(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of DownloadSignature with identical branching.
        /// </summary>
        public async Task<DownloadSignatureReply> DownloadSignatureAsync(DownloadSignatureRequest request, int timeout = 60)
        {
            DownloadSignatureReply reply = new DownloadSignatureReply();
            string url = statsURL + DownloadSignatureBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostAsync(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        //Download Receipt
        public DownloadReceiptReply DownloadReceipt(DownloadReceiptRequest request, int timeout = 60)
        {
            DownloadReceiptReply reply = new DownloadReceiptReply();
            string url = statsURL + DownloadReceiptBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Same pattern again, posted to the receipt download path.
            var httpreply = Utility.HttpPost(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of DownloadReceipt with identical branching.
        /// </summary>
        public async Task<DownloadReceiptReply> DownloadReceiptAsync(DownloadReceiptRequest request, int timeout = 60)
        {
            DownloadReceiptReply reply = new DownloadReceiptReply();
            string url = statsURL + DownloadReceiptBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostAsync(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        //UploadCheck
        public UploadCheckReply UploadCheck(UploadCheckRequest request, int timeout = 60)
        {
            UploadCheckReply reply = new UploadCheckReply();
            // Uploads are posted to statsURL plus the upload path, the same base the download
            // methods use.
            string url = statsURL + UploadCheckBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // The whole image string travels in the form body built by Serialize, so large images
            // make a large body with the same timeout rule applied.
            var httpreply = Utility.HttpPost(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            // On success datablock holds whatever the server returned under that tag, and the
            // status fields are again taken from the body.
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of UploadCheck with identical branching.
        /// </summary>
        public async Task<UploadCheckReply> UploadCheckAsync(UploadCheckRequest request, int timeout = 60)
        {
            UploadCheckReply reply = new UploadCheckReply();
            string url = statsURL + UploadCheckBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostAsync(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        //UploadSignature
        public UploadSignatureReply UploadSignature(UploadSignatureRequest request, int timeout = 60)
        {
            UploadSignatureReply reply = new UploadSignatureReply();
            string url = statsURL + UploadSignatureBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Same transport and status handling as UploadCheck, posted to the signature upload
            // path.
            var httpreply = Utility.HttpPost(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of UploadSignature.
        /// </summary>
        public async Task<UploadSignatureReply> UploadSignatureAsync(UploadSignatureRequest request, int timeout = 60)
        {
            UploadSignatureReply reply = new UploadSignatureReply();
            string url = statsURL + UploadSignatureBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostAsync(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        //UploadReceipt
        public UploadReceiptReply UploadReceipt(UploadReceiptRequest request, int timeout = 60)
        {
            UploadReceiptReply reply = new UploadReceiptReply();
            string url = statsURL + UploadReceiptBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Same transport and status handling as UploadCheck, posted to the receipt upload
            // path.
            var httpreply = Utility.HttpPost(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of UploadReceipt.
        /// </summary>
        public async Task<UploadReceiptReply> UploadReceiptAsync(UploadReceiptRequest request, int timeout = 60)
        {
            UploadReceiptReply reply = new UploadReceiptReply();
            string url = statsURL + UploadReceiptBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostAsync(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        //GetSignatureImage
        public GetSignatureImageReply GetSignatureImage(GetSignatureImageRequest request, int timeout = 60)
        {
            GetSignatureImageReply reply = new GetSignatureImageReply();
            string url = statsURL + GetSignatureImageBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Uses the image transport and passes request.depth as its depth argument, so the
            // depth in the body and the depth given to the transport always match.
            var httpreply = Utility.HttpPostImage(url, denv, request.depth, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            // There is no SUCCESS check here: the status fields and the image are copied whatever
            // the transport reported, with responsecode passed through ToString. Callers must test
            // response themselves before using image.
            reply.response = httpreply.response;
            reply.responsecode = httpreply.responsecode.ToString();
            reply.description = httpreply.description;
            reply.responseurl = httpreply.responseurl;
            reply.image = httpreply.datablock;
            return reply;
        }

        public async Task<GetSignatureImageReply> GetSignatureImageAsync(GetSignatureImageRequest request, int timeout = 60)
        {
            GetSignatureImageReply reply = new GetSignatureImageReply();
            string url = statsURL + GetSignatureImageBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Same as GetSignatureImage, awaiting the async image transport.
            var httpreply = await Utility.HttpPostImageAsync(url, denv, request.depth, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            reply.response = httpreply.response;
            reply.responsecode = httpreply.responsecode.ToString();
            reply.description = httpreply.description;
            reply.responseurl = httpreply.responseurl;
            reply.image = httpreply.datablock;
            return reply;
        }

        //GetReceipt
        public GetReceiptReply GetReceipt(GetReceiptRequest request, int timeout = 60)
        {
            GetReceiptReply reply = new GetReceiptReply();
            string url = statsURL + GetReceiptBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Text transport: its datablock is stored as the receipt text without any parsing.
            var httpreply = Utility.HttpPostText(url, envel, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            // No status branch here either; all fields are copied unconditionally.
            reply.response = httpreply.response;
            reply.responsecode = httpreply.responsecode.ToString();
            reply.description = httpreply.description;
            reply.responseurl = httpreply.responseurl;
            reply.receipttext = httpreply.datablock;
            return reply;
        }

        public async Task<GetReceiptReply> GetReceiptAsync(GetReceiptRequest request, int timeout = 60)
        {
            GetReceiptReply reply = new GetReceiptReply();
            string url = statsURL + GetReceiptBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Async twin of GetReceipt using the async text transport.
            var httpreply = await Utility.HttpPostTextAsync(url, envel, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            reply.response = httpreply.response;
            reply.responsecode = httpreply.responsecode.ToString();
            reply.description = httpreply.description;
            reply.responseurl = httpreply.responseurl;
            reply.receipttext = httpreply.datablock;
            return reply;
        }

        //GetEMVReceiptData
        public GetEMVReceiptDataReply GetEMVReceiptData(GetEMVReceiptDataRequest request, int timeout = 60)
        {
            GetEMVReceiptDataReply reply = new GetEMVReceiptDataReply();
            string url = statsURL + GetEMVReceiptDataBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            // xml picks the transport. Exactly "1", or "yes" in any case, uses HttpPost and the
            // XML parse. Anything else, such as "0", "", "true" or "yes " with a trailing space,
            // uses the text transport. Clear's "" default keeps the ToLower call from meeting a
            // null.
            if (request.xml == "1" || request.xml.ToLower() == "yes")
            {
                var httpreply = Utility.HttpPost(url, envel, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                // This branch has no SUCCESS check. DeSerialize runs on recvdata whatever the
                // status, so the status fields come from whatever tags the body holds.
                reply.DeSerialize(httpreply.recvdata);
            }
            else
            {
                // The text branch copies fields straight across, as GetReceipt does.
                var httpreply = Utility.HttpPostText(url, envel, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode.ToString();
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                reply.receipttext = httpreply.datablock;
            }
            return reply;
        }

        public async Task<GetEMVReceiptDataReply> GetEMVReceiptDataAsync(GetEMVReceiptDataRequest request, int timeout = 60)
        {
            GetEMVReceiptDataReply reply = new GetEMVReceiptDataReply();
            string url = statsURL + GetEMVReceiptDataBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Same branch rule as GetEMVReceiptData, with both transports awaited.
            if (request.xml == "1" || request.xml.ToLower() == "yes")
            {
                var httpreply = await Utility.HttpPostAsync(url, envel, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                reply.DeSerialize(httpreply.recvdata);
            }
            else
            {
                var httpreply = await Utility.HttpPostTextAsync(url, envel, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode.ToString();
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                reply.receipttext = httpreply.datablock;
            }
            return reply;
        }

        //GetReceiptImage
        public GetReceiptImageReply GetReceiptImage(GetReceiptImageRequest request, int timeout = 60)
        {
            GetReceiptImageReply reply = new GetReceiptImageReply();
            string url = statsURL + GetReceiptImageBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            // asbase64 picks the reply form. Exactly "1", or "yes" or "true" in any case, returns
            // base64 text. Anything else, including the default "0", returns an Image. Example:
            // "TRUE" gives base64, while " 1" with a leading space gives an Image. asbase64 must
            // not be null because ToLower is called on it.
            if (request.asbase64 == "1" || request.asbase64.ToLower() == "yes" || request.asbase64.ToLower() == "true")
            {
                var httpreply = Utility.HttpPostText(url, envel, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode.ToString();
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                // The base64 text is stored as it came back; turning it into an image is left to
                // the caller.
                reply.base64 = httpreply.datablock;
            }
            else
            {
                // depth is passed to the transport only on this branch. On the base64 branch it is
                // still sent in the body through Serialize.
                var httpreply = Utility.HttpPostImage(url, envel, request.depth, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode.ToString();
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                reply.image = httpreply.datablock;
            }
            return reply;
        }

        public async Task<GetReceiptImageReply> GetReceiptImageAsync(GetReceiptImageRequest request, int timeout = 60)
        {
            GetReceiptImageReply reply = new GetReceiptImageReply();
            string url = statsURL + GetReceiptImageBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Same branch rule as GetReceiptImage, with both transports awaited.
            if (request.asbase64 == "1" || request.asbase64.ToLower() == "yes" || request.asbase64.ToLower() == "true")
            {
                var httpreply = await Utility.HttpPostTextAsync(url, envel, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode.ToString();
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                reply.base64 = httpreply.datablock;
            }
            else
            {
                var httpreply = await Utility.HttpPostImageAsync(url, envel, request.depth, timeout, Proxy, UsePreconfigProxy);
                if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode.ToString();
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                reply.image = httpreply.datablock;
            }
            return reply;
        }

        //SendReceipt
        public SendReceiptReply SendReceipt(SendReceiptRequest request, int timeout = 60)
        {
            SendReceiptReply reply = new SendReceiptReply();
            string url = statsURL + SendReceiptBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Uses HttpPost and the SUCCESS check like the download methods. Only the success path
            // creates the three channel results.
            var httpreply = Utility.HttpPost(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            // On success, DeSerialize replaces the status fields with the body's values and builds
            // email_result, cc_result and sms_result.
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        /// <summary>
        /// Async twin of SendReceipt with identical branching.
        /// </summary>
        public async Task<SendReceiptReply> SendReceiptAsync(SendReceiptRequest request, int timeout = 60)
        {
            SendReceiptReply reply = new SendReceiptReply();
            string url = statsURL + SendReceiptBaseUrl;
            string denv = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostAsync(url, denv, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            if (httpreply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.response = httpreply.response;
                reply.responsecode = httpreply.responsecode;
                reply.description = httpreply.description;
                reply.responseurl = httpreply.responseurl;
                return reply;
            }
            reply.DeSerialize(httpreply.recvdata);
            return reply;
        }

        //GetQRCodeImage
        public GetQRCodeImageReply GetQRCodeImage(GetQRCodeImageRequest request, int timeout = 60)
        {
            GetQRCodeImageReply reply = new GetQRCodeImageReply();
            string url = statsURL + GetQRCodeBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            // Depth is fixed at 32 here because the QR request has no depth field.
            var httpreply = Utility.HttpPostImage(url, envel, 32, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            // No status check: the fields and image are copied whatever the transport reported.
            reply.response = httpreply.response;
            reply.responsecode = httpreply.responsecode.ToString();
            reply.description = httpreply.description;
            reply.responseurl = httpreply.responseurl;
            reply.image = httpreply.datablock;
            return reply;
        }

        /// <summary>
        /// Shortcut that builds the request from data and returns only the image. Status,
        /// description and debug data are dropped, so use the request overload to find out why no
        /// image came back.
        /// </summary>
        public Image GetQRCodeImage(string data, int timeout = 60)
        {
            var request = new GetQRCodeImageRequest(data);
            var reply = GetQRCodeImage(request, timeout);
            return reply.image;
        }

        /// <summary>
        /// Same as GetQRCodeImage with the image transport awaited and the depth again fixed at 32.
        /// </summary>
        public async Task<GetQRCodeImageReply> GetQRCodeImageAsync(GetQRCodeImageRequest request, int timeout = 60)
        {
            GetQRCodeImageReply reply = new GetQRCodeImageReply();
            string url = statsURL + GetQRCodeBaseUrl;
            string envel = request.Serialize();
            if (timeout == 0) timeout = 60;
            var httpreply = await Utility.HttpPostImageAsync(url, envel, 32, timeout, Proxy, UsePreconfigProxy);
            if (debug) { reply.senddata = httpreply.senddata; reply.recvdata = httpreply.recvdata; }
            reply.response = httpreply.response;
            reply.responsecode = httpreply.responsecode.ToString();
            reply.description = httpreply.description;
            reply.responseurl = httpreply.responseurl;
            reply.image = httpreply.datablock;
            return reply;
        }

        /// <summary>
        /// Awaits the request overload and likewise returns only its image, discarding the status
        /// fields.
        /// </summary>
        public async Task<Image> GetQRCodeImageAsync(string data, int timeout = 60)
        {
            var request = new GetQRCodeImageRequest(data);
            var reply = await GetQRCodeImageAsync(request, timeout);
            return reply.image;
        }
    }
}
