/*
 * Holds a reply about one recurring record: status strings, a count of 0 or 1, and a single
 * cTblRecurring, converted to and from XML through Utility. SetDataBlock deserializes the first
 * row it finds into a fresh object and sets count to 1, or sets count to 0 when no closing
 * tblRecurring tag is present. Serialize always writes the held record inside the datablock, even
 * when count is 0. Deserialize rebuilds through Clear before reading the fields.
 */
using System;
using System.Text;

namespace VelriDor
{
    public class cGetSingleRecurringRecordReply
    {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        /// <summary>
        /// Set to 1 or 0 by SetDataBlock; the constructor that takes a record leaves it at 0.
        /// </summary>
        public int count;
        /// <summary>
        /// Clear replaces this with a new empty cTblRecurring; it is null only if a null record is
        /// passed to the constructor, and then Describe and Serialize throw.
        /// </summary>
        public cTblRecurring recurring;
        public string SendData;
        public string RecvData;

        /// <summary>
        /// The record created here is replaced at once by the one Clear creates.
        /// </summary>
        public cGetSingleRecurringRecordReply()
        {
            this.recurring = new cTblRecurring();
            Clear();
        }

        /// <summary>
        /// The caller's record is stored as is, not copied, so later changes to it show in this
        /// reply.
        /// </summary>
        public cGetSingleRecurringRecordReply(string response, string responsecode, string description, string responseurl, cTblRecurring tblrecurring)
        {
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
            recurring = tblrecurring;
        }

        public cGetSingleRecurringRecordReply(string response, string responsecode, string description, string responseurl, string datablock)
        {
            this.recurring = new cTblRecurring();
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
            SetDataBlock(datablock);
        }

        public void Clear()
        {
            this.Response = "";
            this.ResponseCode = "";
            this.Description = "";
            this.ResponseUrl = "";
            this.recurring = new cTblRecurring();
            this.SendData = "";
            this.RecvData = "";
            this.count = 0;
        }

        /// <summary>
        /// Only the first closing tag is used, and any later rows in the text are ignored. With no
        /// tag, the record already held stays as it was, which after Clear is an empty one.
        /// </summary>
        public void SetDataBlock(string xml)
        {
            if (xml.ToUpper().Contains("DATABLOCK"))
            {
                xml = Utility.XMLExtract(xml, "datablock");
            }
            if (xml.ToUpper().Contains("</TBLRECURRING>"))
            {
                count = 1;
                // 15 is the closing tag's length, so the body runs from the start of the text
                // through the end of that tag.
                string body = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURRING>") + 15);
                cTblRecurring InnerRecurr = new cTblRecurring();
                InnerRecurr.Deserialize(body);
                this.recurring = InnerRecurr;
            }
            else
            {
                count = 0;
            }
        }

        /// <summary>
        /// Lines are prefix, name, " = ", value and a newline; the record's own lines follow with
        /// prefix plus "recurring." in front.
        /// </summary>
        public string Describe(string prefix = "")
        {
            StringBuilder vb = new StringBuilder();
            vb.Append(prefix);
            vb.Append("response = ");
            vb.Append(this.Response);
            vb.Append(Environment.NewLine);
            vb.Append(prefix);
            vb.Append("responsecode = ");
            vb.Append(this.ResponseCode);
            vb.Append(Environment.NewLine);
            vb.Append(prefix);
            vb.Append("description = ");
            vb.Append(this.Description);
            vb.Append(Environment.NewLine);
            vb.Append(prefix);
            vb.Append("responseurl = ");
            vb.Append(this.ResponseUrl);
            vb.Append(Environment.NewLine);
            vb.Append(prefix);
            vb.Append("count = ");
            vb.Append(count.ToString());
            vb.Append(Environment.NewLine);
            string StrRows = prefix + "recurring.";
            vb.Append(recurring.Describe(StrRows));
            return vb.ToString();
        }

        /// <summary>
        /// The root element here is recurring, and the record's XML is the whole datablock content.
        /// </summary>
        public string Serialize()
        {
            string InnerXML = "";
            InnerXML += recurring.Serialize();
            return Utility.xml("recurring", Utility.xml("response", this.Response, true) +
                               Utility.xml("responsecode", this.ResponseCode, true) +
                               Utility.xml("description", this.Description, true) +
                               Utility.xml("responseurl", this.ResponseUrl, true) +
                               Utility.xml("count", count.ToString(), true) +
                               Utility.xml("datablock", InnerXML, true), false);
        }

        /// <summary>
        /// The count read from XML is always overwritten by SetDataBlock, which sets 1 or 0 from
        /// what the datablock holds.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();
            this.Response = Utility.XMLExtract(xml, "response");
            this.ResponseCode = Utility.XMLExtract(xml, "responsecode");
            this.Description = Utility.XMLExtract(xml, "description");
            this.ResponseUrl = Utility.XMLExtract(xml, "responseurl");
            this.count = Utility.XMLExtractI(xml, "count");
            string DataBlock = Utility.XMLExtract(xml, "datablock");
            SetDataBlock(DataBlock);
        }
    }
}
