/*
 * Holds the inputs for posting a new recurring billing request and turns them into a post body and
 * back. Every input is a string that starts empty. Clear resets all nineteen of them, and both the
 * full constructor and Deserialize call it before assigning values. Serialize produces the text
 * that cVelriDor.PostRecurring sends, and Deserialize reads the same tag names back out of XML
 * text.
 */
using System;

namespace VelriDor
{
	public class cPostRecurringRequest
	{

		// INPUTS
		public String RecurID		= "";
		public String UserName		= "";
		public String ClientID		= "";
		public String Password		= "";
		public String SiteID		= "";
		public String PriceID		= "";
		public String Ticket		= "";
		public String RebillAmt		= "";
		public String NumOfPayments	= "";
		public String StartMonthYear= "";
		public String ExpDate		= "";
		public String Active		= "";
		public String ClientIP		= "";
		public String RebillCycle	= "";
		public String RebillMonth	= "";
		public String RebillDay		= "";
		public String Invoice		= "";
		public String Email			= "";
		public String RebillCount	= "";

	public cPostRecurringRequest()
		{
			Clear();
		}

	/// <summary>
	/// Arguments are stored as given, null included. email and rebillcount default to empty, so
	/// callers may leave off the last two.
	/// </summary>
	public cPostRecurringRequest(String recurid, String username, String clientid, String password, String siteid, String priceid, String ticket, String rebillamt, String numofpayments, String startmonthyear, String expdate, String active,
							String clientip, String rebillcycle, String rebillmonth, String rebillday, String invoice, String email="", String rebillcount="")
		{
			Clear();
			RecurID			= recurid		;
			UserName		= username		;
			ClientID		= clientid		;
			Password		= password		;
			SiteID			= siteid		;
			PriceID			= priceid		;
			Ticket			= ticket		;
			RebillAmt		= rebillamt		;
			NumOfPayments	= numofpayments	;
			StartMonthYear	= startmonthyear;
			ExpDate			= expdate		;
			Active			= active		;
			ClientIP		= clientip		;
			RebillCycle		= rebillcycle	;
			RebillMonth		= rebillmonth	;
			RebillDay		= rebillday		;
			Invoice			= invoice		;
			Email			= email			;
			RebillCount		= rebillcount	;
		}

		/// <summary>
		/// Resets every input to the empty string so that a reused instance carries nothing over
		/// from an earlier request or parse.
		/// </summary>
		public void Clear()
		{
			RecurID			= "";
			UserName		= "";
			ClientID		= "";
			Password		= "";
			SiteID			= "";
			PriceID			= "";
			Ticket			= "";
			RebillAmt		= "";
			NumOfPayments	= "";
			StartMonthYear	= "";
			ExpDate			= "";
			Active			= "";
			ClientIP		= "";
			RebillCycle		= "";
			RebillMonth		= "";
			RebillDay		= "";
			Invoice			= "";
			Email			= "";
			RebillCount		= "";
		}

		public String Serialize()
		{
			// The body is a key=value pair: the XMLRecurPost= key followed by one request element
			// built from the fields below.
			String r = "XMLRecurPost=";
			String l = "request";
			// Each field is passed to Utility.xml under its lowercase tag name, and the elements
			// follow this list's order. That order puts rebillcount before invoice and email
			// rather than following the declaration order.
			String f =	Utility.xml("recurid"			,RecurID		,true) +
					Utility.xml("username"			,UserName		,true) +
					Utility.xml("clientid"			,ClientID		,true) +
					Utility.xml("password"			,Password		,true) +
					Utility.xml("siteid"			,SiteID			,true) +
					Utility.xml("priceid"			,PriceID		,true) +
					Utility.xml("ticket"			,Ticket			,true) +
					Utility.xml("rebillamt"			,RebillAmt		,true) +
					Utility.xml("numofpayments"		,NumOfPayments	,true) +
					Utility.xml("startmonthyear"	,StartMonthYear	,true) +
					Utility.xml("expdate"			,ExpDate		,true) +
					Utility.xml("active"			,Active			,true) +
					Utility.xml("clientip"			,ClientIP		,true) +
					Utility.xml("rebillcycle"		,RebillCycle	,true) +
					Utility.xml("rebillmonth"		,RebillMonth	,true) +
					Utility.xml("rebillday"			,RebillDay		,true) +
					Utility.xml("rebillcount"		,RebillCount	,true) +
					Utility.xml("invoice"			,Invoice		,true) +
					Utility.xml("email"				,Email			,true)	;
			// The joined field elements become the content of the single outer request element,
			// which is appended right after the key.
			r += Utility.xml(l, f, false);

			return r;
		}

		public void Deserialize(String xml)
		{
			// Clear runs first so the result depends only on this xml, whatever the instance held
			// before.
			Clear();
			// Tags are looked up by the same names Serialize writes, so renaming a tag on one side
			// needs the same change on the other for a value to read back.
			RecurID			= Utility.XMLExtract(xml,"recurid"			);
			UserName		= Utility.XMLExtract(xml,"username"			);
			ClientID		= Utility.XMLExtract(xml,"clientid"			);
			Password		= Utility.XMLExtract(xml,"password"			);
			SiteID			= Utility.XMLExtract(xml,"siteid"			);
			PriceID			= Utility.XMLExtract(xml,"priceid"			);
			Ticket			= Utility.XMLExtract(xml,"ticket"			);
			RebillAmt		= Utility.XMLExtract(xml,"rebillamt"		);
			NumOfPayments	= Utility.XMLExtract(xml,"numofpayments"	);
			StartMonthYear	= Utility.XMLExtract(xml,"startmonthyear"	);
			ExpDate			= Utility.XMLExtract(xml,"expdate"			);
			Active			= Utility.XMLExtract(xml,"active"			);
			ClientIP		= Utility.XMLExtract(xml,"clientip"			);
			RebillCycle		= Utility.XMLExtract(xml,"rebillcycle"		);
			RebillMonth		= Utility.XMLExtract(xml,"rebillmonth"		);
			RebillDay		= Utility.XMLExtract(xml,"rebillday"		);
			RebillCount		= Utility.XMLExtract(xml,"rebillcount"		);
			Invoice			= Utility.XMLExtract(xml,"invoice"			);
			Email			= Utility.XMLExtract(xml,"email"			);
		}
	}
}
