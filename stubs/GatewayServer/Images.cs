// Stand-in for the gateway's image and receipt services (images.asmx, GetSignatureImage.ashx,
// GetReceiptImage.ashx, getreceipt.asp, sendreceipt.asp): uploaded images are kept per gateid,
// signatures are redrawn at the size asked for, receipts are written from the stored transaction
// (a gift card's balance after it, a loyalty card's points, a check's SEC code, a lodging sale's stay).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace GatewayServer
{
    public partial class Gateway
    {
        private readonly Dictionary<string, Row> images = new Dictionary<string, Row>();

        /// <summary>Receipts sent by sendreceipt.asp: recipient and text.</summary>
        public readonly List<KeyValuePair<string, string>> SentReceipts = new List<KeyValuePair<string, string>>();

        private static string Format(string base64)
        {
            try
            {
                byte[] b = Convert.FromBase64String(base64);
                if (b.Length > 3 && b[0] == 0xFF && b[1] == 0xD8) return "JPEG";
                if (b.Length > 3 && b[0] == 0x89 && b[1] == 'P') return "PNG";
                if (b.Length > 3 && b[0] == 'G' && b[1] == 'I') return "GIF";
                if (b.Length > 3 && b[0] == 'B' && b[1] == 'M') return "BMP";
            }
            catch (FormatException) { }
            return "RAW";
        }

        private string Upload(string path, string kind, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            Row t = Find(user, ToInt(Field(form, "gateid")));
            if (t == null) return Error(path, "Transaction " + Field(form, "gateid") + " not found");
            if (Field(form, "imagedata") == "") return Error(path, "No image data");
            images[kind + ":" + t.Value("gateid")] = new Row { ["filetype"] = Field(form, "filetype"), ["imagedata"] = Field(form, "imagedata") };
            return Ok(path, Xml("gateid", t.Value("gateid")) + Xml("fileformat", Format(Field(form, "imagedata"))), kind + " stored");
        }

        private Row Stored(XElement user, string kind, NameValueCollection form) =>
            user != null && Find(user, ToInt(Field(form, "gateid"))) != null && images.TryGetValue(kind + ":" + ToInt(Field(form, "gateid")), out Row r) ? r : null;

        private string Download(string path, string kind, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            Row r = Stored(user, kind, form);
            if (r == null) return Error(path, "No " + kind + " for transaction " + Field(form, "gateid"));
            return Ok(path, Xml("filetype", r.Value("filetype")) + Xml("fileformat", Format(r.Value("imagedata"))) + Xml("imagedata", r.Value("imagedata")));
        }

        private static Answer Image(Bitmap bmp, string filetype)
        {
            string t = (filetype ?? "").ToUpperInvariant();
            ImageFormat f = t == "JPG" || t == "JPEG" ? ImageFormat.Jpeg : t == "GIF" ? ImageFormat.Gif : t == "BMP" ? ImageFormat.Bmp : ImageFormat.Png;
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, f);
                return new Answer { ContentType = "image/" + (f == ImageFormat.Jpeg ? "jpeg" : f.ToString().ToLowerInvariant()), Body = ms.ToArray() };
            }
        }

        private Answer SignatureImage(NameValueCollection form)
        {
            Row r = Stored(User(form), "signature", form);
            if (r == null || Format(r.Value("imagedata")) == "RAW") return Text("No signature image for transaction " + Field(form, "gateid"), 404, "text/plain");
            using (var src = new Bitmap(new MemoryStream(Convert.FromBase64String(r.Value("imagedata")))))
            {
                int edge = ToInt(Field(form, "edge"));
                int w = ToInt(Field(form, "width")) > 0 ? ToInt(Field(form, "width")) : src.Width + 2 * edge, h = ToInt(Field(form, "height")) > 0 ? ToInt(Field(form, "height")) : src.Height + 2 * edge;
                using (var bmp = new Bitmap(w, h))
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Yes(Field(form, "transparent")) ? Color.Transparent : Color.White);
                    g.DrawImage(src, new Rectangle(edge, edge, Math.Max(1, w - 2 * edge), Math.Max(1, h - 2 * edge)));
                    if (Yes(Field(form, "border"))) g.DrawRectangle(new Pen(Color.Black, Math.Max(1, ToInt(Field(form, "penwidth")))), 0, 0, w - 1, h - 1);
                    return Image(bmp, Field(form, "filetype"));
                }
            }
        }

        /// <summary>The receipt of a transaction as text lines, null when the user can't see it.</summary>
        private List<string> Receipt(XElement user, NameValueCollection form)
        {
            Row t = user == null ? null : Find(user, ToInt(Field(form, "gateid")));
            if (t == null) return null;
            XElement site = Sites(user).First(s => Attr(s, "siteid") == t.Value("siteid"));
            var lines = new List<string> { Attr(site, "dba"), Attr(site, "address1"), Attr(site, "city") + ", " + Attr(site, "state") + " " + Attr(site, "zip"), "",
                t.Value("transactiondate"), t.Value("transtype"), t.Value("cardtype") + " " + t.Value("cardnumber") + t.Value("accountnumber") };
            // The amount already holds the tip, surcharge and convenience fee (the program and the drivers add them in).
            decimal total = ToDecimal(t.Value("amount"));
            foreach (string extra in new[] { "tip", "cashback", "surcharge", "conveniencefee" })
                if (ToDecimal(t.Value(extra)) != 0) { lines.Add(extra.ToUpperInvariant() + ": " + Money(ToDecimal(t.Value(extra)))); if (extra == "cashback") total += ToDecimal(t.Value(extra)); }
            lines.Add("AMOUNT: " + t.Value("amount"));
            lines.Add("TOTAL: " + Money(total));
            if (t.Value("giftbalance") != "") lines.Add(t.Value("_loyalty") == "Yes" ? "POINTS: " + ToDecimal(t.Value("giftbalance")).ToString("0.##", CultureInfo.InvariantCulture) : "BALANCE: " + t.Value("giftbalance"));
            if (t.Value("achcode") != "") lines.Add("SEC: " + t.Value("achcode"));
            foreach (var (end, caption) in new[] { ("CheckIn", "CHECK IN"), ("CheckOut", "CHECK OUT") })
                if (t.Value(end + "Month") != "")
                    lines.Add(caption + ": " + t.Value(end + "Month") + "/" + t.Value(end + "Day") + "/" + t.Value(end + "Year") + " " + t.Value(end + "Hour") + ":" + t.Value(end + "Minute") + " " + t.Value(end + "AMPM"));
            lines.Add("AUTH: " + t.Value("authcode") + "  GATEID: " + t.Value("gateid"));
            lines.Add(t.Value("voided") == "Yes" ? "VOIDED" : t.Value("proc_response"));
            lines.AddRange(Enumerable.Range(1, 5).Select(n => Attr(user, "messageline" + n)).Where(s => s != ""));
            return lines;
        }

        private Answer ReceiptText(NameValueCollection form)
        {
            var lines = Receipt(User(form), form);
            return lines == null ? Text("No receipt for transaction " + Field(form, "gateid"), 404, "text/plain") : Text(string.Join("\r\n", lines), 200, "text/plain; charset=utf-8");
        }

        private Answer ReceiptImage(NameValueCollection form)
        {
            XElement user = User(form);
            var lines = Receipt(user, form);
            if (lines == null) return Text("No receipt for transaction " + Field(form, "gateid"), 404, "text/plain");
            Row stored = Stored(user, "receipt", form);
            Answer a;
            if (stored != null && Format(stored.Value("imagedata")) != "RAW")
                a = new Answer { ContentType = "image/" + Format(stored.Value("imagedata")).ToLowerInvariant(), Body = Convert.FromBase64String(stored.Value("imagedata")) };
            else
            {
                float size = ToDecimal(Field(form, "fontsize")) > 0 ? (float)ToDecimal(Field(form, "fontsize")) : 10f;
                using (var font = new Font(Field(form, "fontface") == "" ? FontFamily.GenericMonospace.Name : Field(form, "fontface"), size))
                {
                    int w = ToInt(Field(form, "width")) > 0 ? ToInt(Field(form, "width")) : 300, lh = (int)Math.Ceiling(font.GetHeight()) + 1;
                    int h = ToInt(Field(form, "height")) > 0 ? ToInt(Field(form, "height")) : lh * lines.Count + 2 * ToInt(Field(form, "topedge"));
                    using (var bmp = new Bitmap(w, h))
                    using (var g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Yes(Field(form, "transparent")) ? Color.Transparent : Color.White);
                        for (int i = 0; i < lines.Count; i++) g.DrawString(lines[i], font, Brushes.Black, ToInt(Field(form, "sideedge")), ToInt(Field(form, "topedge")) + i * lh);
                        a = Image(bmp, Field(form, "filetype"));
                    }
                }
            }
            string b64 = Field(form, "asbase64").ToLowerInvariant();
            return b64 == "1" || b64 == "yes" || b64 == "true" ? Text(Convert.ToBase64String(a.Body), 200, "text/plain") : a;
        }

        private string SendReceipt(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            var lines = Receipt(user, form);
            if (lines == null) return Error(path, "Transaction " + Field(form, "gateid") + " not found");
            Row t = Find(user, ToInt(Field(form, "gateid")));
            string block = "", failed = "";
            foreach (var (flag, element, to) in new[] { ("send_email", "email_result", Field(form, "email") != "" ? Field(form, "email") : t.Value("email")),
                                                        ("send_cc", "cc_result", Field(form, "cc_email") != "" ? Field(form, "cc_email") : Attr(user, "cc_email")),
                                                        ("send_sms", "sms_result", Field(form, "phone") != "" ? Field(form, "phone") : t.Value("phone")) })
            {
                if (!Yes(Field(form, flag))) continue;
                if (to == "") failed += element + ": no address. ";
                else SentReceipts.Add(new KeyValuePair<string, string>(to, string.Join("\n", lines)));
                block += "<" + element + ">" + Xml("status", to == "" ? "ERROR" : "SUCCESS") + Xml("info", to == "" ? "No address to send to" : "Sent to " + to) + "</" + element + ">";
            }
            // The call succeeds once the receipt is handled; each channel's result tells whether it went out.
            if (block == "") return Error(path, "Nothing to send");
            return Ok(path, block, failed == "" ? "Receipt sent" : failed.Trim());
        }
    }
}
