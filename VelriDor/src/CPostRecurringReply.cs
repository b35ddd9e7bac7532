/*
 * Holds the four status strings of a reply and converts them to and from XML through Utility.
 * Serialize wraps them in a tblRecurring element together with an empty datablock, and Deserialize
 * resets through Clear and reads back only those four strings. Describe prints the same four
 * values, one per line.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VelriDor
{
    public class cPostRecurringReply
    {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        /// <summary>
        /// Only Clear touches SendData and RecvData here; Serialize and Describe leave them out.
        /// </summary>
        public string SendData;
        public string RecvData;

        public cPostRecurringReply()
        {
            Clear();
        }

        public cPostRecurringReply(string response, string responsecode, string description, string responseurl, List<cTblRecurring> tblerecurrings)
        {
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
        }

        public cPostRecurringReply(string response, string responsecode, string description, string responseurl, string datablock)
        {
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
        }

        /// <summary>
        /// Every field becomes an empty string; each constructor calls this first, so nothing is
        /// null unless an argument is null.
        /// </summary>
        public void Clear()
        {
            this.Response = "";
            this.ResponseCode = "";
            this.Description = "";
            this.ResponseUrl = "";
            this.SendData = "";
            this.RecvData = "";
        }

        public void SetDataBlock(string xml)
        {
            if (xml.ToUpper().Contains("DATABLOCK"))
            {
                xml = Utility.XMLExtract(xml, "datablock");
            }
        }

        /// <summary>
        /// Each line is prefix, name, " = ", value and a newline; there is no count and no row
        /// section.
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
            return vb.ToString();
        }

        /// <summary>
        /// The datablock element is always written with empty content, and there is no count
        /// element, unlike cGetRecurringReply.Serialize.
        /// </summary>
        public string Serialize()
        {
            string InnerXML = "";
            return Utility.xml("tblRecurring", Utility.xml("response", this.Response, true) +
                               Utility.xml("responsecode", this.ResponseCode, true) +
                               Utility.xml("description", this.Description, true) +
                               Utility.xml("responseurl", this.ResponseUrl, true) +
                               Utility.xml("datablock", InnerXML, true), false);
        }

        /// <summary>
        /// Only the four status elements are read, and any datablock content in the input is left
        /// alone.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();
            this.Response = Utility.XMLExtract(xml, "response");
            this.ResponseCode = Utility.XMLExtract(xml, "responsecode");
            this.Description = Utility.XMLExtract(xml, "description");
            this.ResponseUrl = Utility.XMLExtract(xml, "responseurl");
        }
    }
}
