/*
 * Holds a reply made of four status strings and a list of cTblRecurringTransaction rows, and
 * converts it to and from XML through Utility. A reply is filled from a copied list, or from text
 * that SetDataBlock splits at each closing tblRecurTrans tag, deserializing every piece into a new
 * row. Serialize places the rows' XML in a datablock after the status elements, and Deserialize
 * reverses this after Clear. The row list is created by each constructor before Clear runs, and is
 * only emptied in place afterwards.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VelriDor
{
    public class cGetRecurTransReply
    {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        /// <summary>
        /// This instance is kept for the object's lifetime; Clear empties it rather than replacing
        /// it, so outside references see it emptied.
        /// </summary>
        public List<cTblRecurringTransaction> TblRecurringTransactions;
        /// <summary>
        /// Only Clear touches SendData and RecvData here, and they appear in neither Serialize nor
        /// Describe.
        /// </summary>
        public string SendData;
        public string RecvData;

        /// <summary>
        /// Clear calls Clear on the list, so the list has to be created first or Clear would throw.
        /// </summary>
        public cGetRecurTransReply()
        {
            this.TblRecurringTransactions = new List<cTblRecurringTransaction>();
            this.Clear();
        }

        /// <summary>
        /// The rows are copied one by one into the reply's own list, so the caller's list object is
        /// not shared, but the row objects are; a null list throws.
        /// </summary>
        public cGetRecurTransReply(string response, string responsecode, string description, string responseurl, List<cTblRecurringTransaction> tblRecurringTransactions)
        {
            this.TblRecurringTransactions = new List<cTblRecurringTransaction>();
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
            this.TblRecurringTransactions.Clear();
            foreach (cTblRecurringTransaction r in tblRecurringTransactions)
            {
                TblRecurringTransactions.Add(r);
            }
        }

        /// <summary>
        /// SetDataBlock handles both bare rows and text still wrapped in a datablock element.
        /// </summary>
        public cGetRecurTransReply(string response, string responsecode, string description, string responseurl, string datablock)
        {
            this.TblRecurringTransactions = new List<cTblRecurringTransaction>();
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
            this.SetDataBlock(datablock);
        }

        public void Clear()
        {
            this.Response = "";
            this.ResponseCode = "";
            this.Description = "";
            this.ResponseUrl = "";
            this.TblRecurringTransactions.Clear();
            this.SendData = "";
            this.RecvData = "";
        }

        /// <summary>
        /// Rows are added to the existing list, so repeated calls without Clear accumulate rows.
        /// </summary>
        public void SetDataBlock(string xml)
        {
            // Case is ignored here; narrowing to the datablock content keeps closing tags outside
            // it from being taken as rows.
            if (xml.ToUpper().Contains("DATABLOCK"))
            {
                xml = Utility.XMLExtract(xml, "datablock");
            }
            // 16 is the length of the closing tblRecurTrans tag, so each body ends right after the
            // tag and the next pass starts right after it. For "<tblRecurTrans>X</tblRecurTrans>"
            // the tag starts at 16, the body is all 32 characters, and nothing remains; leftover
            // text with no closing tag is dropped.
            while (xml.ToUpper().Contains("</TBLRECURTRANS>"))
            {
                // The index comes from the uppercased text, but the substring is taken from the
                // original, so the row sees its original letter case.
                string body = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
                cTblRecurringTransaction InnerTrans = new cTblRecurringTransaction();
                InnerTrans.Deserialize(body);
                this.TblRecurringTransactions.Add(InnerTrans);
                xml = xml.Substring(xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
            }
        }

        /// <summary>
        /// Each status line is prefix, name, " = ", value and a newline; each row's lines follow
        /// with a prefix such as ".TbleRecurringTransactions[0]." when prefix is empty, numbered
        /// from zero.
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

            int I = 0;
            foreach (cTblRecurringTransaction tblRecur in this.TblRecurringTransactions)
            {
                StrRows = prefix + ".TbleRecurringTransactions[" + I + "].";
                I += 1;
                vb.Append(tblRecur.Describe(StrRows));
            }
            return vb.ToString();
        }

        /// <summary>
        /// Rows are serialized in list order into the datablock, which Deserialize hands to
        /// SetDataBlock, so the order survives a round trip provided each row's XML ends in a
        /// closing tblRecurTrans tag.
        /// </summary>
        public string Serialize()
        {
            string InnerXML = "";
            foreach (cTblRecurringTransaction recur in this.TblRecurringTransactions)
            {
                InnerXML += recur.Serialize();
            }
            return Utility.xml("tblRecurTrans", Utility.xml("response", this.Response, true) +
                               Utility.xml("responsecode", this.ResponseCode, true) +
                               Utility.xml("description", this.Description, true) +
                               Utility.xml("responseurl", this.ResponseUrl, true) +
                               Utility.xml("datablock", InnerXML, true), false);
        }

        /// <summary>
        /// Clear comes first so that SetDataBlock, which only appends, starts from an empty list.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();
            this.Response = Utility.XMLExtract(xml, "response");
            this.ResponseCode = Utility.XMLExtract(xml, "responsecode");
            this.Description = Utility.XMLExtract(xml, "description");
            this.ResponseUrl = Utility.XMLExtract(xml, "responseurl");
            string DataBlock = Utility.XMLExtract(xml, "datablock");
            SetDataBlock(DataBlock);
        }
    }
}
