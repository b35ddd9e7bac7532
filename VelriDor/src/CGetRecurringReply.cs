/*
 * Holds a reply made of status strings, a count and a list of cTblRecurring rows, and converts it
 * to and from XML through Utility. When SetDataBlock finds closing tblRecurring tags, it splits
 * the text into rows there. When it finds none, it takes the count from ResponseCode, so
 * ResponseCode must already be set, as the datablock constructor and Deserialize both arrange.
 * Clear builds a fresh row list each time. Serialize writes the count and then the rows inside a
 * datablock, and Deserialize reads them back in that order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VelriDor
{
    public class cGetRecurringReply
    {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        /// <summary>
        /// Zero after Clear; otherwise set from the count element by Deserialize, or from
        /// ResponseCode by SetDataBlock when no rows are found.
        /// </summary>
        public int count;
        public List<cTblRecurring> TbleRecurrings;
        public string SendData;
        public string RecvData;

        public cGetRecurringReply()
        {
            Clear();
        }

        /// <summary>
        /// count stays 0 here; the rows are copied into the list Clear just created, so the
        /// caller's list object is not shared, and a null list throws.
        /// </summary>
        public cGetRecurringReply(string response, string responsecode, string description, string responseurl, List<cTblRecurring> tblerecurrings)
        {
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
            count = 0;
            foreach (cTblRecurring r in tblerecurrings)
            {
                this.TbleRecurrings.Add(r);
            }
        }

        public cGetRecurringReply(string response, string responsecode, string description, string responseurl, string datablock)
        {
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
            SetDataBlock(datablock);
        }

        /// <summary>
        /// A new list replaces the old one, so the constructors need not create one, and a
        /// reference taken before Clear keeps its old rows.
        /// </summary>
        public void Clear()
        {
            this.Response = "";
            this.ResponseCode = "";
            this.Description = "";
            this.ResponseUrl = "";
            this.TbleRecurrings = new List<cTblRecurring>();
            this.SendData = "";
            this.RecvData = "";
            this.count = 0;
        }

        /// <summary>
        /// When rows are found, they are appended to the current list and count is left as it was.
        /// </summary>
        public void SetDataBlock(string xml)
        {
            if (xml.ToUpper().Contains("DATABLOCK"))
            {
                xml = Utility.XMLExtract(xml, "datablock");
            }
            if (xml.ToUpper().Contains("</TBLRECURRING>"))
            {
                while (xml.ToUpper().Contains("</TBLRECURRING>"))
                {
                    // 15 is the length of the closing tblRecurring tag, so each body ends right
                    // after it and the rest starts there; text after the last tag is dropped.
                    string body = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURRING>") + 15);
                    cTblRecurring InnerRecurr = new cTblRecurring();
                    InnerRecurr.Deserialize(body);
                    this.TbleRecurrings.Add(InnerRecurr);
                    xml = xml.Substring(xml.ToUpper().IndexOf("</TBLRECURRING>") + 15);
                }
            }
            else
            {
                // With no rows, ResponseCode is read as the count: "12" gives 12, while "", "abc"
                // or a number too large for an int makes int.Parse throw, and the count falls back
                // to 0.
                try
                {
                    count = int.Parse(ResponseCode);
                }
                catch (Exception)
                {
                    count = 0;
                }
            }
        }

        /// <summary>
        /// Same line layout as the other replies, with count added after responseurl; rows follow
        /// with prefixes such as ".TbleRecurrings[0]." when prefix is empty.
        /// </summary>
        public string Describe(string prefix = "")
        {
            StringBuilder vb = new StringBuilder();
            string StrRows;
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
            int I = 0;
            foreach (cTblRecurring tblRecur in this.TbleRecurrings)
            {
                StrRows = prefix + ".TbleRecurrings[" + I + "].";
                I += 1;
                vb.Append(tblRecur.Describe(StrRows));
            }
            return vb.ToString();
        }

        /// <summary>
        /// count is written before the datablock, so Deserialize can restore it when the datablock
        /// holds rows.
        /// </summary>
        public string Serialize()
        {
            string InnerXML = "";
            foreach (cTblRecurring tblRecur in this.TbleRecurrings)
            {
                InnerXML += tblRecur.Serialize();
            }
            return Utility.xml("tblRecurring", Utility.xml("response", this.Response, true) +
                               Utility.xml("responsecode", this.ResponseCode, true) +
                               Utility.xml("description", this.Description, true) +
                               Utility.xml("responseurl", this.ResponseUrl, true) +
                               Utility.xml("count", count.ToString(), true) +
                               Utility.xml("datablock", InnerXML, true), false);
        }

        /// <summary>
        /// The count read here survives only if the datablock holds rows; otherwise SetDataBlock
        /// replaces it with the value parsed from ResponseCode.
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
