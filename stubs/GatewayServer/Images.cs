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
            Row t = Find(user, I(F(form, "gateid")));
            if (t == null) return Error(path, "Transaction " + F(form, "gateid") + " not found");
            if (F(form, "imagedata") == "") return Error(path, "No image data");
            images[kind + ":" + t.V("gateid")] = new Row { ["filetype"] = F(form, "filetype"), ["imagedata"] = F(form, "imagedata") };
            return Ok(path, X("gateid", t.V("gateid")) + X("fileformat", Format(F(form, "imagedata"))), kind + " stored");
        }

        private Row Stored(XElement user, string kind, NameValueCollection form) =>
            user != null && Find(user, I(F(form, "gateid"))) != null && images.TryGetValue(kind + ":" + I(F(form, "gateid")), out Row r) ? r : null;

        private string Download(string path, string kind, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            Row r = Stored(user, kind, form);
            if (r == null) return Error(path, "No " + kind + " for transaction " + F(form, "gateid"));
            return Ok(path, X("filetype", r.V("filetype")) + X("fileformat", Format(r.V("imagedata"))) + X("imagedata", r.V("imagedata")));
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
            if (r == null || Format(r.V("imagedata")) == "RAW") return Text("No signature image for transaction " + F(form, "gateid"), 404, "text/plain");
            using (var src = new Bitmap(new MemoryStream(Convert.FromBase64String(r.V("imagedata")))))
            {
                int edge = I(F(form, "edge"));
                int w = I(F(form, "width")) > 0 ? I(F(form, "width")) : src.Width + 2 * edge, h = I(F(form, "height")) > 0 ? I(F(form, "height")) : src.Height + 2 * edge;
                using (var bmp = new Bitmap(w, h))
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Yes(F(form, "transparent")) ? Color.Transparent : Color.White);
                    g.DrawImage(src, new Rectangle(edge, edge, Math.Max(1, w - 2 * edge), Math.Max(1, h - 2 * edge)));
                    if (Yes(F(form, "border"))) g.DrawRectangle(new Pen(Color.Black, Math.Max(1, I(F(form, "penwidth")))), 0, 0, w - 1, h - 1);
                    return Image(bmp, F(form, "filetype"));
                }
            }
        }

        /// <summary>The receipt of a transaction as text lines, null when the user can't see it.</summary>
        private List<string> Receipt(XElement user, NameValueCollection form)
        {
            Row t = user == null ? null : Find(user, I(F(form, "gateid")));
            if (t == null) return null;
            XElement site = Sites(user).First(s => Attr(s, "siteid") == t.V("siteid"));
            var lines = new List<string> { Attr(site, "dba"), Attr(site, "address1"), Attr(site, "city") + ", " + Attr(site, "state") + " " + Attr(site, "zip"), "",
                t.V("transactiondate"), t.V("transtype"), t.V("cardtype") + " " + t.V("cardnumber") + t.V("accountnumber") };
            // The amount already holds the tip, surcharge and convenience fee (the program and the drivers add them in).
            decimal total = D(t.V("amount"));
            foreach (string extra in new[] { "tip", "cashback", "surcharge", "conveniencefee" })
                if (D(t.V(extra)) != 0) { lines.Add(extra.ToUpperInvariant() + ": " + Money(D(t.V(extra)))); if (extra == "cashback") total += D(t.V(extra)); }
            lines.Add("AMOUNT: " + t.V("amount"));
            lines.Add("TOTAL: " + Money(total));
            if (t.V("giftbalance") != "") lines.Add(t.V("_loyalty") == "Yes" ? "POINTS: " + D(t.V("giftbalance")).ToString("0.##", CultureInfo.InvariantCulture) : "BALANCE: " + t.V("giftbalance"));
            if (t.V("achcode") != "") lines.Add("SEC: " + t.V("achcode"));
            foreach (var (end, caption) in new[] { ("CheckIn", "CHECK IN"), ("CheckOut", "CHECK OUT") })
                if (t.V(end + "Month") != "")
                    lines.Add(caption + ": " + t.V(end + "Month") + "/" + t.V(end + "Day") + "/" + t.V(end + "Year") + " " + t.V(end + "Hour") + ":" + t.V(end + "Minute") + " " + t.V(end + "AMPM"));
            lines.Add("AUTH: " + t.V("authcode") + "  GATEID: " + t.V("gateid"));
            lines.Add(t.V("voided") == "Yes" ? "VOIDED" : t.V("proc_response"));
            lines.AddRange(Enumerable.Range(1, 5).Select(n => Attr(user, "messageline" + n)).Where(s => s != ""));
            return lines;
        }

        private Answer ReceiptText(NameValueCollection form)
        {
            var lines = Receipt(User(form), form);
            return lines == null ? Text("No receipt for transaction " + F(form, "gateid"), 404, "text/plain") : Text(string.Join("\r\n", lines), 200, "text/plain; charset=utf-8");
        }

        private Answer ReceiptImage(NameValueCollection form)
        {
            XElement user = User(form);
            var lines = Receipt(user, form);
            if (lines == null) return Text("No receipt for transaction " + F(form, "gateid"), 404, "text/plain");
            Row stored = Stored(user, "receipt", form);
            Answer a;
            if (stored != null && Format(stored.V("imagedata")) != "RAW")
                a = new Answer { ContentType = "image/" + Format(stored.V("imagedata")).ToLowerInvariant(), Body = Convert.FromBase64String(stored.V("imagedata")) };
            else
            {
                float size = D(F(form, "fontsize")) > 0 ? (float)D(F(form, "fontsize")) : 10f;
                using (var font = new Font(F(form, "fontface") == "" ? FontFamily.GenericMonospace.Name : F(form, "fontface"), size))
                {
                    int w = I(F(form, "width")) > 0 ? I(F(form, "width")) : 300, lh = (int)Math.Ceiling(font.GetHeight()) + 1;
                    int h = I(F(form, "height")) > 0 ? I(F(form, "height")) : lh * lines.Count + 2 * I(F(form, "topedge"));
                    using (var bmp = new Bitmap(w, h))
                    using (var g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Yes(F(form, "transparent")) ? Color.Transparent : Color.White);
                        for (int i = 0; i < lines.Count; i++) g.DrawString(lines[i], font, Brushes.Black, I(F(form, "sideedge")), I(F(form, "topedge")) + i * lh);
                        a = Image(bmp, F(form, "filetype"));
                    }
                }
            }
            string b64 = F(form, "asbase64").ToLowerInvariant();
            return b64 == "1" || b64 == "yes" || b64 == "true" ? Text(Convert.ToBase64String(a.Body), 200, "text/plain") : a;
        }

        private string SendReceipt(string path, NameValueCollection form)
        {
            XElement user = User(form);
            if (user == null) return Error(path, "Invalid username or password");
            var lines = Receipt(user, form);
            if (lines == null) return Error(path, "Transaction " + F(form, "gateid") + " not found");
            Row t = Find(user, I(F(form, "gateid")));
            string block = "", failed = "";
            foreach (var (flag, element, to) in new[] { ("send_email", "email_result", F(form, "email") != "" ? F(form, "email") : t.V("email")),
                                                        ("send_cc", "cc_result", F(form, "cc_email") != "" ? F(form, "cc_email") : Attr(user, "cc_email")),
                                                        ("send_sms", "sms_result", F(form, "phone") != "" ? F(form, "phone") : t.V("phone")) })
            {
                if (!Yes(F(form, flag))) continue;
                if (to == "") failed += element + ": no address. ";
                else SentReceipts.Add(new KeyValuePair<string, string>(to, string.Join("\n", lines)));
                block += "<" + element + ">" + X("status", to == "" ? "ERROR" : "SUCCESS") + X("info", to == "" ? "No address to send to" : "Sent to " + to) + "</" + element + ">";
            }
            // The call succeeds once the receipt is handled; each channel's result tells whether it went out.
            if (block == "") return Error(path, "Nothing to send");
            return Ok(path, block, failed == "" ? "Receipt sent" : failed.Trim());
        }
    }
}
