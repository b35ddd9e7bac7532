/*
 * Holds one charge row of a recurring schedule as text and converts it to and from a tblRecurTrans
 * element through Utility.xml and Utility.XMLExtract. The element that carries the row's id is set
 * once at construction through idTag. The public constructor uses cardid, and the protected one
 * lets cTblRecurringCheckTransaction use checkid while the value still lives in CardId. Describe,
 * Serialize and Deserialize all walk the same fifteen fields in the same order, with the idTag
 * element last.
 */
using System;

namespace VelriDor
{
	/// <summary>
	/// One card charge made by a recurring schedule, one tblRecurTrans row of the GetRecurTrans reply. All values are kept as server text, like cTblRecurring.
	/// </summary>
	public class cTblRecurringTransaction
	{
		public string TicketNumber    { get; set; }
		public string RecurDate       { get; set; }
		public string Approved        { get; set; }
		public string TransType       { get; set; }
		public string Amount          { get; set; }
		public string CardNumber      { get; set; }
		public string ProcessResponse { get; set; }
		public string Invoice         { get; set; }
		public string FirstName       { get; set; }
		public string LastName        { get; set; }
		public string ClientId        { get; set; }
		public string SiteId          { get; set; }
		public string SiteName        { get; set; }
		public string RecurId         { get; set; }
		public string CardId          { get; set; }

		/// <summary>
		/// The row's element that names its card (cardid), or its check in the check rows (checkid).
		/// </summary>
		protected readonly string idTag;

		/// <summary>
		/// Plain card rows chain to the protected constructor with cardid, so both constructors set
		/// idTag before Clear runs.
		/// </summary>
		public cTblRecurringTransaction() : this("cardid")
		{
		}

		/// <summary>
		/// A subclass passes its own element name here. Because idTag is readonly, one object
		/// always writes and reads the same id element for its whole life.
		/// </summary>
		protected cTblRecurringTransaction(string idTag)
		{
			this.idTag = idTag;
			// Starts every property as an empty string rather than null, so a fresh object
			// describes and serializes with empty values.
			Clear();
		}

		public void Clear()
		{
			TicketNumber    = "";
			RecurDate       = "";
			Approved        = "";
			TransType       = "";
			Amount          = "";
			CardNumber      = "";
			ProcessResponse = "";
			Invoice         = "";
			FirstName       = "";
			LastName        = "";
			ClientId        = "";
			SiteId          = "";
			SiteName        = "";
			RecurId         = "";
			CardId          = "";
		}

		/// <summary>
		/// Debug text with one "name = value" line per field, each starting with the prefix.
		/// </summary>
		public string Describe(string prefix="")
		{
			// With prefix "  " and TicketNumber "123", the first line is "  ticketnumber = 123"
			// followed by Environment.NewLine.
			string S = "";
			S += prefix+"ticketnumber = "+TicketNumber+Environment.NewLine;
			S += prefix+"recurdate = "+RecurDate+Environment.NewLine;
			S += prefix+"approved = "+Approved+Environment.NewLine;
			S += prefix+"transtype = "+TransType+Environment.NewLine;
			S += prefix+"amount = "+Amount+Environment.NewLine;
			S += prefix+"cardnumber = "+CardNumber+Environment.NewLine;
			S += prefix+"processresponse = "+ProcessResponse+Environment.NewLine;
			S += prefix+"invoice = "+Invoice+Environment.NewLine;
			S += prefix+"firstname = "+FirstName+Environment.NewLine;
			S += prefix+"lastname = "+LastName+Environment.NewLine;
			S += prefix+"clientid = "+ClientId+Environment.NewLine;
			S += prefix+"siteid = "+SiteId+Environment.NewLine;
			S += prefix+"sitename = "+SiteName+Environment.NewLine;
			S += prefix+"recurid = "+RecurId+Environment.NewLine;
			// The label comes from idTag, so a check row prints "checkid = ..." even though the
			// value is read from CardId.
			S += prefix+idTag+" = "+CardId+Environment.NewLine;
			return S;
		}

		/// <summary>
		/// One tblRecurTrans row, the element the reply's SetDataBlock splits rows on.
		/// </summary>
		public string Serialize()
		{
			string r =
						Utility.xml("ticketnumber",TicketNumber,true) +
						Utility.xml("recurdate",RecurDate,true) +
						Utility.xml("approved",Approved,true) +
						Utility.xml("transtype",TransType,true) +
						Utility.xml("amount",Amount,true) +
						Utility.xml("cardnumber",CardNumber,true) +
						Utility.xml("processresponse",ProcessResponse,true) +
						Utility.xml("invoice",Invoice,true) +
						Utility.xml("firstname",FirstName,true) +
						Utility.xml("lastname",LastName,true) +
						Utility.xml("clientid",ClientId,true) +
						Utility.xml("siteid",SiteId,true) +
						Utility.xml("sitename",SiteName,true) +
						Utility.xml("recurid",RecurId,true) +
						Utility.xml(idTag,CardId,true);
			// The inner elements are joined in field order with the id element last, then wrapped
			// in one tblRecurTrans element.
			return Utility.xml("tblRecurTrans",r,false);
		}

		public void Deserialize(string xml)
		{
			// An object may be reused for another row, so it is reset before the fields are read
			// from the new XML.
			Clear();
			TicketNumber    = Utility.XMLExtract(xml,"ticketnumber");
			RecurDate       = Utility.XMLExtract(xml,"recurdate");
			Approved        = Utility.XMLExtract(xml,"approved");
			TransType       = Utility.XMLExtract(xml,"transtype");
			Amount          = Utility.XMLExtract(xml,"amount");
			CardNumber      = Utility.XMLExtract(xml,"cardnumber");
			ProcessResponse = Utility.XMLExtract(xml,"processresponse");
			Invoice         = Utility.XMLExtract(xml,"invoice");
			FirstName       = Utility.XMLExtract(xml,"firstname");
			LastName        = Utility.XMLExtract(xml,"lastname");
			ClientId        = Utility.XMLExtract(xml,"clientid");
			SiteId          = Utility.XMLExtract(xml,"siteid");
			SiteName        = Utility.XMLExtract(xml,"sitename");
			RecurId         = Utility.XMLExtract(xml,"recurid");
			// Looks only for the element that idTag names. An object built with cardid does not
			// read a checkid element, and the reverse holds too.
			CardId          = Utility.XMLExtract(xml,idTag);
		}
	}
}
