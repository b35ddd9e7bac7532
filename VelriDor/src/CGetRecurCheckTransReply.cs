/*
 * Holds a reply made of four status strings and a list of cTblRecurringCheckTransaction rows, and
 * converts it to and from XML text through Utility. Rows arrive in one of two ways: as a ready
 * list, which is copied in, or as text that SetDataBlock cuts at each closing tblRecurTrans tag
 * and passes to each row's own Deserialize. Serialize writes the status fields and the rows' XML
 * inside a datablock element, and Deserialize reads them back after Clear has emptied the object.
 * Every constructor creates the row list once, and Clear only empties that same list.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace VelriDor
{
    public class cGetRecurCheckTransReply
    {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        /// <summary>
        /// One list instance lives as long as the object, and Clear empties it in place, so an
        /// outside reference to it is emptied too.
        /// </summary>
        public List<cTblRecurringCheckTransaction> TblRecurringCheckTransactions;
        /// <summary>
        /// SendData and RecvData are set to empty by Clear, and no other method here reads or
        /// writes them; Serialize and Describe leave them out.
        /// </summary>
        public string SendData;
        public string RecvData;

        /// <summary>
        /// The list must exist before Clear runs, because Clear calls Clear on it and would throw
        /// on a null list.
        /// </summary>
        public cGetRecurCheckTransReply()
        {
            this.TblRecurringCheckTransactions = new List<cTblRecurringCheckTransaction>();
            this.Clear();
        }

        /// <summary>
        /// Items are copied into the reply's own list, so later changes to the caller's list do not
        /// show here, though the row objects themselves are shared; a null list throws in the loop.
        /// </summary>
        public cGetRecurCheckTransReply(string response, string responsecode, string description, string responseurl, List<cTblRecurringCheckTransaction> tblRecurringCheckTransactions)
        {
            this.TblRecurringCheckTransactions = new List<cTblRecurringCheckTransaction>();
            Clear();
            this.Response = response;
            this.ResponseCode = responsecode;
            this.Description = description;
            this.ResponseUrl = responseurl;
            this.TblRecurringCheckTransactions.Clear();
            foreach (cTblRecurringCheckTransaction r in tblRecurringCheckTransactions)
            {
                TblRecurringCheckTransactions.Add(r);
            }
        }

        /// <summary>
        /// The datablock goes through SetDataBlock, which accepts either bare rows or text that
        /// still holds a datablock element.
        /// </summary>
        public cGetRecurCheckTransReply(string response, string responsecode, string description, string responseurl, string datablock)
        {
            this.TblRecurringCheckTransactions = new List<cTblRecurringCheckTransaction>();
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
            this.TblRecurringCheckTransactions.Clear();
            this.SendData = "";
            this.RecvData = "";
        }

        /// <summary>
        /// Rows are appended rather than replaced, so two calls without Clear in between keep the
        /// rows from both.
        /// </summary>
        public void SetDataBlock(string xml)
        {
            // Matching ignores case through ToUpper; when the word is present, only the datablock
            // content is kept, so no closing tag outside it is cut out as a row.
            if (xml.ToUpper().Contains("DATABLOCK"))
            {
                xml = Utility.XMLExtract(xml, "datablock");
            }
            // Each pass cuts up to and including the first closing tag, and 16 is that tag's
            // length. For "<tblRecurTrans>A</tblRecurTrans>B" the tag starts at 16, so the body is
            // the first 32 characters and "B" remains; text after the last tag is dropped.
            while (xml.ToUpper().Contains("</TBLRECURTRANS>"))
            {
                // Positions come from the uppercased copy, but the cut is made on the original
                // text, so each row keeps its original letter case.
                string body = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
                cTblRecurringCheckTransaction InnerTrans = new cTblRecurringCheckTransaction();
                InnerTrans.Deserialize(body);
                this.TblRecurringCheckTransactions.Add(InnerTrans);
                xml = xml.Substring(xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
            }
        }

        /// <summary>
        /// Each line is prefix, name, " = ", value and a newline; then each row's Describe is
        /// appended with a prefix such as ".TblRecurringCheckTransactions[0]." when prefix is
        /// empty, counting from zero in list order.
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
            foreach (cTblRecurringCheckTransaction tblRecur in this.TblRecurringCheckTransactions)
            {
                StrRows = prefix + ".TblRecurringCheckTransactions[" + I + "].";
                I += 1;
                vb.Append(tblRecur.Describe(StrRows));
            }
            return vb.ToString();
        }

        /// <summary>
        /// Row XML is joined in list order inside the datablock, so reading it back through
        /// SetDataBlock rebuilds the rows in the same order, provided each row's XML ends with a
        /// closing tblRecurTrans tag.
        /// </summary>
        public string Serialize()
        {
            string InnerXML = "";
            foreach (cTblRecurringCheckTransaction recur in this.TblRecurringCheckTransactions)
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
        /// Clear runs first, so the rows read here replace any held before instead of being
        /// appended by SetDataBlock.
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
