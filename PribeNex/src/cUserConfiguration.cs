/*
 * Holds one user's saved settings and converts them to and from a <User> XML element. Clear resets
 * every field to an empty string or DateTime.MinValue. Both the constructor and FromXML call it
 * before reading, so no field keeps an earlier value after a parse.
 */
using System;

namespace PribeNex
{
	public class cUserConfiguration // XML - <User>...</User>
	{
		#region "Public Variables & Constructor"
		public string UserName;
		public string CCReceipt;

		public string Last_ClientID;
		public string Last_SiteID;
		public string Last_PriceID;

		public DateTime Last_Login;

		public cUserConfiguration (string xml = "")
		{
			Clear();
			if (!string.IsNullOrWhiteSpace(xml))
			{ FromXML(xml); }
		}
		#endregion

		#region "Public Methods"
		public void Clear ()
		{
			UserName = "";
			CCReceipt = "";

			Last_ClientID = "";
			Last_SiteID = "";
			Last_PriceID = "";

			Last_Login = DateTime.MinValue;
		}

		public string ToXML ()
		{
			return cUtilities.xml
				("User"
				,cUtilities.xml("UserName",UserName,1,0)+"\r\n"
				+cUtilities.xml("CCReceipt",CCReceipt,1,0)+"\r\n"
				+cUtilities.xml("Last_ClientID",Last_ClientID,1,0)+"\r\n"
				+cUtilities.xml("Last_SiteID",Last_SiteID,1,0)+"\r\n"
				+cUtilities.xml("Last_PriceID",Last_PriceID,1,0)+"\r\n"
				+cUtilities.xml("Last_Login",Last_Login.ToString("g"),1,0)+"\r\n"
				,0,0);
		}

		public void FromXML (string xml)
		{
			Clear();
			// Input without a <User> tag leaves every field at its cleared value.
			if (xml.Contains("<User>"))
			{
				string csData = cUtilities.XMLExtract(xml,"User","");
				UserName = cUtilities.XMLExtract(csData,"UserName","");
				CCReceipt = cUtilities.XMLExtract(csData,"CCReceipt","");
				Last_ClientID = cUtilities.XMLExtract(csData,"Last_ClientID","");
				Last_SiteID = cUtilities.XMLExtract(csData,"Last_SiteID","");
				Last_PriceID = cUtilities.XMLExtract(csData,"Last_PriceID","");
				Last_Login = cUtilities.safe_str_to_datetime(cUtilities.XMLExtract(csData,"Last_Login",""),DateTime.MinValue);
			}
		}
		#endregion
	}
}
