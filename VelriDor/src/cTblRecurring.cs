/*
 * Models one recurring billing record as a set of string properties, converts it to and from a
 * tblRecurring XML element, and can dump it as readable name = value lines. Both constructors
 * start from Clear, which empties every property except SiteName. SiteName is also absent from the
 * full constructor, Describe, Serialize and Deserialize, so it holds only what a caller assigns
 * directly and is otherwise null. Serialize and Deserialize use matching tag names, but
 * Deserialize widens a four-character startmmyy using RebillDay. As a result, a
 * serialize-then-deserialize round trip can change that one field.
 */
using System;

namespace VelriDor
{
	public class cTblRecurring
	{
		/// <summary>
		/// Every value, including amounts, dates, counts and flags, is kept as text; this class
		/// does no parsing or range checking.
		/// </summary>
		public string RecurId		{ get; set; }	
		public string ClientId		{ get; set; }	
		public string SiteId		{ get; set; }	
		public string SiteName		{ get; set; }	
		public string PriceId		{ get; set; }	
		public string Ticket		{ get; set; }	
		public string RebillAmt		{ get; set; }	
		public string CardNumber	{ get; set; }	
		public string ExpDate		{ get; set; }	
		public string FirstName		{ get; set; }	
		public string LastName		{ get; set; }	
		public string ClientIP		{ get; set; }	
		public string RebillCycle	{ get; set; }	
		public string RebillMonth	{ get; set; }	
		public string RebillDay		{ get; set; }	
		public string RebillCount	{ get; set; }	
		public string AmtCharged	{ get; set; }	
		public string Active		{ get; set; }	
		public string Invoice		{ get; set; }	
		public string LastBillingDate{ get; set; }	
		public string LastRecurDate	{ get; set; }	
		public string CardId		{ get; set; }	
		public string AmountOwed	{ get; set; }	
		public string NextBillingDate{ get; set; }	
		public string Attempts		{ get; set; }	
		public string DeactivateReason { get; set; }	
		public string ExpireDate	{ get; set; }	
		public string LastResult	{ get; set; }	
		public string NumOfPayments	{ get; set; }	
		public string StartMMYY		{ get; set; }	
		public string SetUpdate		{ get; set; }	
		public string CheckId		{ get; set; }	
		public string Email			{ get; set; }
		public string CouponBalance	{ get; set; }	
		
		
		/// <summary>
		/// Leaves every property except SiteName as the empty string rather than null.
		/// </summary>
		public cTblRecurring()
		{
			Clear();
		}

		/// <summary>
		/// Takes 33 values in property declaration order, skipping SiteName, and stores each as
		/// given with no checks; an argument passed as null stays null.
		/// </summary>
		public cTblRecurring(String recurid,String clientid,String siteid,String priceid,String ticket,String rebillamt,String cardnumber,String expdate,String firstname,String lastname,
		                     String clientip,String rebillcycle,String rebillmonth,String rebillday,String rebillcount,String amtcharged,String active,String invoice,String lastbillingdate,String lastrecurdate,
		                     String cardid,String amountowed,String nextbillingdate,String attempts,String deactivatereason,String expiredate,String lastresult,String numofpayments,
		                     String startmmyy,String setupdate,String checkid,String email,String couponbalance)
		{
			// startmmyy is stored here exactly as passed; the day insertion applies only in
			// Deserialize.
			Clear();
			RecurId         = recurid         ;
			ClientId        = clientid        ;
			SiteId          = siteid          ;
			PriceId         = priceid         ;
			Ticket          = ticket          ;
			RebillAmt       = rebillamt       ;
			CardNumber      = cardnumber      ;
			ExpDate         = expdate         ;
			FirstName       = firstname       ;
			LastName        = lastname        ;
			ClientIP        = clientip        ;
			RebillCycle     = rebillcycle     ;
			RebillMonth     = rebillmonth     ;
			RebillDay       = rebillday       ;
			RebillCount     = rebillcount     ;
			AmtCharged      = amtcharged      ;
			Active          = active          ;
			Invoice         = invoice         ;
			LastBillingDate = lastbillingdate ;
			LastRecurDate   = lastrecurdate   ;
			CardId          = cardid          ;
			AmountOwed      = amountowed      ;
			NextBillingDate = nextbillingdate ;
			Attempts        = attempts        ;
			DeactivateReason= deactivatereason;
			ExpireDate      = expiredate      ;
			LastResult      = lastresult      ;
			NumOfPayments   = numofpayments   ;
			StartMMYY       = startmmyy       ;
			SetUpdate       = setupdate       ;
			CheckId         = checkid         ;
			Email           = email           ;
			CouponBalance   = couponbalance   ;
		}
		
		/// <summary>
		/// Sets each listed property to the empty string so Deserialize starts from a known state;
		/// SiteName is not in the list and keeps its current value.
		/// </summary>
		public void Clear()
		{
			RecurId         = "";         
			ClientId        = "";       
			SiteId          = "";         
			PriceId         = "";         
			Ticket          = "";         
			RebillAmt       = "";
			CardNumber      = "";
			ExpDate         = "";
			FirstName       = "";
			LastName        = "";
			ClientIP        = "";
			RebillCycle     = "";
			RebillMonth     = "";
			RebillDay       = "";
			RebillCount     = "";
			AmtCharged      = "";
			Active          = "";
			Invoice         = "";
			LastBillingDate = "";
			LastRecurDate   = "";
			CardId          = "";
			AmountOwed      = "";
			NextBillingDate = "";
			Attempts        = "";
			DeactivateReason= "";
			ExpireDate      = "";
			LastResult      = "";
			NumOfPayments   = "";
			StartMMYY       = "";
			SetUpdate       = "";
			CheckId         = "";
			Email           = "";
			CouponBalance   = "";
		}
		
		/// <summary>
		/// Builds one line per property in the form prefix, name, " = ", value, each ending in
		/// Environment.NewLine. For example, Describe("  ") with RecurId 12 starts with "  recurid
		/// = 12" and a newline. Empty and null values both print nothing after "= ", because C#
		/// concatenation treats null as empty.
		/// </summary>
		public string Describe(string prefix="")
		{
			string S = "";

			S += prefix+"recurid = "				+		RecurId     	+Environment.NewLine;
			S += prefix+"clientid = "				+		ClientId    	+Environment.NewLine;
			S += prefix+"siteid = "					+		SiteId      	+Environment.NewLine;
			S += prefix+"priceid = "				+		PriceId     	+Environment.NewLine;
			S += prefix+"ticket = "					+		Ticket      	+Environment.NewLine;
			S += prefix+"rebillamt = "				+		RebillAmt   	+Environment.NewLine;
			S += prefix+"cardnumber = "				+		CardNumber  	+Environment.NewLine;
			S += prefix+"expdate = "				+		ExpDate     	+Environment.NewLine;
			S += prefix+"firstname = "				+		FirstName   	+Environment.NewLine;
			S += prefix+"lastname = "				+		LastName    	+Environment.NewLine;
			S += prefix+"clientip = "				+		ClientIP    	+Environment.NewLine;
			S += prefix+"rebillcycle = "			+		RebillCycle 	+Environment.NewLine;
			S += prefix+"rebillmonth = "			+		RebillMonth 	+Environment.NewLine;
			S += prefix+"rebillday = "				+		RebillDay   	+Environment.NewLine;
			S += prefix+"rebillcount = "			+		RebillCount 	+Environment.NewLine;
			S += prefix+"amtcharged = "				+		AmtCharged  	+Environment.NewLine;
			S += prefix+"active = "					+		Active      	+Environment.NewLine;
			S += prefix+"invoice = "				+		Invoice     	+Environment.NewLine;
			S += prefix+"lastbillingdate = "		+		LastBillingDate +Environment.NewLine;
			S += prefix+"lastrecurdate = "			+		LastRecurDate   +Environment.NewLine;
			S += prefix+"cardid = "					+		CardId      	+Environment.NewLine;
			S += prefix+"amountowed = "				+		AmountOwed  	+Environment.NewLine;
			S += prefix+"nextbillingdate = "		+		NextBillingDate +Environment.NewLine;
			S += prefix+"attempts = "				+		Attempts    	+Environment.NewLine;
			S += prefix+"deactivatereason = "		+		DeactivateReason+Environment.NewLine;
			S += prefix+"expiredate = "				+		ExpireDate  	+Environment.NewLine;
			S += prefix+"lastresult = "				+		LastResult  	+Environment.NewLine;
			S += prefix+"numofpayments = "			+		NumOfPayments   +Environment.NewLine;
			S += prefix+"startmmyy = "				+		StartMMYY   	+Environment.NewLine;
			S += prefix+"setupdate = "				+		SetUpdate   	+Environment.NewLine;
			S += prefix+"checkid = "				+		CheckId     	+Environment.NewLine;
			S += prefix+"email = "					+		Email       	+Environment.NewLine;
			// This label keeps the mixed-case CouponBalance spelling, unlike the lowercase labels
			// above it.
			S += prefix+"CouponBalance = "			+		CouponBalance 	+Environment.NewLine;

			return S;
		}
		
		/// <summary>
		/// As in the post request, the outer tblRecurring element is built with the flag off.
		/// </summary>
		public string Serialize()
		{
			string l = "tblRecurring";
			// Each property becomes an element under its lowercase tag, except CouponBalance,
			// which keeps its mixed case here and in Deserialize. Tag names must stay in step with
			// Deserialize for values to read back.
			string r  =		Utility.xml("recurid"			,RecurId        	,true) +
							Utility.xml("clientid"			,ClientId       	,true) +
							Utility.xml("siteid"			,SiteId         	,true) +
							Utility.xml("priceid"			,PriceId        	,true) +
							Utility.xml("ticket"			,Ticket         	,true) +
							Utility.xml("rebillamt"			,RebillAmt      	,true) +
							Utility.xml("cardnumber"		,CardNumber     	,true) +
							Utility.xml("expdate"			,ExpDate        	,true) +
							Utility.xml("firstname"			,FirstName      	,true) +  
							Utility.xml("lastname"			,LastName       	,true) +  
							Utility.xml("clientip"			,ClientIP       	,true) +  
							Utility.xml("rebillcycle"		,RebillCycle    	,true) +  
							Utility.xml("rebillmonth"		,RebillMonth    	,true) +  
							Utility.xml("rebillday"			,RebillDay      	,true) +  
							Utility.xml("rebillcount"		,RebillCount    	,true) +  
							Utility.xml("amtcharged"		,AmtCharged     	,true) +  
							Utility.xml("active"			,Active         	,true) +  
							Utility.xml("invoice"			,Invoice        	,true) +  
							Utility.xml("lastbillingdate"	,LastBillingDate 	,true) +   
							Utility.xml("lastrecurdate"		,LastRecurDate   	,true) +   
							Utility.xml("cardid"			,CardId         	,true) +   
							Utility.xml("amountowed"		,AmountOwed     	,true) +   
							Utility.xml("nextbillingdate"	,NextBillingDate 	,true) +  
							Utility.xml("attempts"			,Attempts       	,true) +  
							Utility.xml("deactivatereason"	,DeactivateReason	,true) +    
							Utility.xml("expiredate"		,ExpireDate     	,true) +  
							Utility.xml("lastresult"		,LastResult     	,true) +  
							Utility.xml("numofpayments"		,NumOfPayments  	,true) +  
							Utility.xml("startmmyy"			,StartMMYY      	,true) +  
							Utility.xml("setupdate"			,SetUpdate      	,true) +  
							Utility.xml("checkid"			,CheckId        	,true) +  
							Utility.xml("email"				,Email          	,true) +  
							Utility.xml("CouponBalance"		,CouponBalance  	,true);  
						 
			// The joined elements become the content of one tblRecurring element, which is the
			// whole return value; unlike the post request, no key= prefix is added.
			r = Utility.xml(l,r,false);

			return r;
		}
		
		public void Deserialize(string xml)
		{
			// Resets state first; SiteName is untouched by both Clear and this method, so it keeps
			// any earlier value.
			Clear();
			RecurId          = Utility.XMLExtract(xml,"recurid"        );
			ClientId         = Utility.XMLExtract(xml,"clientid"       );
			SiteId           = Utility.XMLExtract(xml,"siteid"         );
			PriceId          = Utility.XMLExtract(xml,"priceid"        );
			Ticket           = Utility.XMLExtract(xml,"ticket"         );
			RebillAmt        = Utility.XMLExtract(xml,"rebillamt"      );
			CardNumber       = Utility.XMLExtract(xml,"cardnumber"     );
			ExpDate          = Utility.XMLExtract(xml,"expdate"        );
			FirstName        = Utility.XMLExtract(xml,"firstname"      );
			LastName         = Utility.XMLExtract(xml,"lastname"       );
			ClientIP         = Utility.XMLExtract(xml,"clientip"       );
			RebillCycle      = Utility.XMLExtract(xml,"rebillcycle"    );
			RebillMonth      = Utility.XMLExtract(xml,"rebillmonth"    );
			// RebillDay must be read before the startmmyy step below, which uses it. Read any
			// later, it would still be empty from Clear, and a four-character startmmyy would stay
			// unchanged.
			RebillDay        = Utility.XMLExtract(xml,"rebillday"      );
			RebillCount      = Utility.XMLExtract(xml,"rebillcount"    );
			AmtCharged       = Utility.XMLExtract(xml,"amtcharged"     );
			Active           = Utility.XMLExtract(xml,"active"         );
			Invoice          = Utility.XMLExtract(xml,"invoice"        );
			LastBillingDate  = Utility.XMLExtract(xml,"lastbillingdate");
			LastRecurDate    = Utility.XMLExtract(xml,"lastrecurdate"  );
			CardId           = Utility.XMLExtract(xml,"cardid"         );
			AmountOwed       = Utility.XMLExtract(xml,"amountowed"     );
			NextBillingDate  = Utility.XMLExtract(xml,"nextbillingdate");
			Attempts         = Utility.XMLExtract(xml,"attempts"       );
			DeactivateReason = Utility.XMLExtract(xml,"deactivatereason");
			ExpireDate       = Utility.XMLExtract(xml,"expiredate"     );
			LastResult       = Utility.XMLExtract(xml,"lastresult"     );
			NumOfPayments    = Utility.XMLExtract(xml,"numofpayments"  );
			StartMMYY        = Utility.XMLExtract(xml,"startmmyy"      );
			// A four-character startmmyy is widened by inserting a day between its first and last
			// character pairs. For example, startmmyy 0524 with rebillday 7 pads the day to 07 and
			// gives 050724, while rebillday 15 gives 051524. A value of any other length is kept
			// as read, and an empty RebillDay leaves 0524 unchanged.
			if (StartMMYY.Length==4)
			{
				// Only a one-character day is zero-padded; a longer RebillDay is inserted whole,
				// so a three-character day gives a seven-character result.
				var RebillDayTwo = (RebillDay.Length==1) ? ("0"+RebillDay) : (RebillDay);
				StartMMYY = StartMMYY.Substring(0,2) + RebillDayTwo + StartMMYY.Substring(2,2);
			}
			SetUpdate        = Utility.XMLExtract(xml,"setupdate"      );
			CheckId          = Utility.XMLExtract(xml,"checkid"        );
			Email            = Utility.XMLExtract(xml,"email"          );
			// Looked up with the same mixed-case tag that Serialize writes.
			CouponBalance    = Utility.XMLExtract(xml,"CouponBalance"  );
		}
	}
}
