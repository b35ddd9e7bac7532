/*
 * Helpers for a form-posting client. Two HTTP POST methods send URL-encoded form data and fill
 * reply objects: one reads XML fields from the body with XMLExtract, the other keeps the raw body,
 * and both mark failures through FakeReply or FakeReplyText. Other helpers build query-string
 * pairs and XML elements, decode and extract XML values, convert strings to typed values with
 * defaults, check card numbers, read CSV lines and rename or read files that may be locked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using Path = System.IO.Path;
using Text = System.Text;
using Encoding = System.Text.Encoding;
using Regex = System.Text.RegularExpressions.Regex;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;

//--------------------------------
namespace VeldaTo
{
	public static partial class cUtilities
	{
		/// <summary>
		/// A timeout of 0 means 30 seconds. On a 200 reply the body's response, responseurl,
		/// responsecode and description elements fill the reply. Any other outcome goes through
		/// FakeReply, which sets responsecode "2". Only WebException is caught, so other exceptions
		/// reach the caller.
		/// </summary>
		public static cHttpPostReply HttpPost(string url, string postData, int timeout)
		{
			int t = timeout;
			if (t == 0) t = 30;
			cHttpPostReply retval = new cHttpPostReply();
			retval.Clear();
			retval.senddata = postData;
			try
			{
				HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(url);
				request.Proxy = null;
				request.Method = "POST";
				// The timeout is given in seconds and HttpWebRequest takes milliseconds, so 30
				// becomes 30000.
				request.Timeout = 1000 * t;
				request.ContentType = "application/x-www-form-urlencoded";
				byte[] byteArray = Encoding.UTF8.GetBytes(postData);
				request.ContentLength = byteArray.Length;
				Stream requestStream = request.GetRequestStream();
				requestStream.Write(byteArray, 0, byteArray.Length);
				requestStream.Close();
				HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
				try
				{
					if (resp.StatusCode == System.Net.HttpStatusCode.OK)
					{
						requestStream = resp.GetResponseStream();
						try
						{
							StreamReader io = new StreamReader(requestStream);
							try
							{
								retval.recvdata = io.ReadToEnd();
								string x = retval.recvdata;
								retval.response = cUtilities.XMLExtract(x, "response");
								retval.responseurl = cUtilities.XMLExtract(x, "responseurl");
								retval.responsecode = cUtilities.XMLExtract(x, "responsecode");
								retval.description = cUtilities.XMLExtract(x, "description");
							}
							finally { io.Close(); }
						}
						finally { requestStream.Close(); }
					}
					else
					{
						retval = cUtilities.FakeReply(retval, "Error", "Http returned an error code of " + resp.StatusCode.ToString(), url);
					}
				}
				finally { resp.Close(); }
			}
			catch (WebException e)
			{
				if (e.Response == null)
					return cUtilities.FakeReply(retval, "Error", e.Message, url);
				// A protocol error such as a 4xx or 5xx status arrives here with e.Response set,
				// so the server's body becomes the error description.
				StreamReader io = new StreamReader(((HttpWebResponse)e.Response).GetResponseStream());
				try
				{
					retval.recvdata = io.ReadToEnd();
					retval = cUtilities.FakeReply(retval, "Error", retval.recvdata, url);
				}
				finally { io.Close(); }
			}
			return retval;
		}

		/// <summary>
		/// Unlike HttpPost, the body is kept unparsed. Success sets responsecode 0 and copies the
		/// body into datablock, and errors set responsecode 2.
		/// </summary>
		internal static cHttpPostReplyText HttpPostText(string url, string postData, int timeout)
		{
			int t = timeout;
			if (t == 0) t = 30;
			cHttpPostReplyText retval = new cHttpPostReplyText();
			retval.Clear();
			retval.senddata = postData;
			try
			{
				HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(url);
				request.Proxy = null;
				request.Method = "POST";
				request.Timeout = 1000 * t;
				request.ContentType = "application/x-www-form-urlencoded";
				byte[] byteArray = Encoding.UTF8.GetBytes(postData);
				request.ContentLength = byteArray.Length;
				Stream requestStream = request.GetRequestStream();
				requestStream.Write(byteArray, 0, byteArray.Length);
				requestStream.Close();
				HttpWebResponse resp = (HttpWebResponse)request.GetResponse();
				try
				{
					// The body is read before the status check so that an error status can report
					// the server's text as its description.
					requestStream = resp.GetResponseStream();
					try
					{
						StreamReader io = new StreamReader(requestStream);
						try
						{
							retval.recvdata = io.ReadToEnd();
						}
						finally { io.Close(); }
					}
					catch
					{
						// If the body can't be read, this placeholder takes its place and the
						// status check still runs.
						retval.recvdata = "No Data Received";
					}
					if (resp.StatusCode == System.Net.HttpStatusCode.OK)
					{
						retval = cUtilities.FakeReplyText(retval, "Success", 0, "OK", url);
						retval.datablock = retval.recvdata;
					}
					else
						retval = cUtilities.FakeReplyText(retval, "Error", 2, retval.recvdata, url);
				}
				finally { resp.Close(); }
			}
			catch (WebException e)
			{
				if (e.Response == null)
					return cUtilities.FakeReplyText(retval, "Error", 2, e.Message, url);
				StreamReader io = new StreamReader(((HttpWebResponse)e.Response).GetResponseStream());
				try
				{
					retval.recvdata = io.ReadToEnd();
					retval = cUtilities.FakeReplyText(retval, "Error", 2, retval.recvdata, url);
				}
				finally { io.Close(); }
			}
			return retval;
		}

		/// <summary>
		/// Marks a reply as failed or synthetic. responsecode is always "2" here, and the other
		/// fields keep any values they already had.
		/// </summary>
		public static cHttpPostReply FakeReply(cHttpPostReply reply, string _response, string _description, string url)
		{
			reply.response = _response;
			reply.responsecode = "2";
			reply.description = _description;
			reply.responseurl = url;
			return reply;
		}

		public static cHttpPostReplyText FakeReplyText(cHttpPostReplyText reply, string _response, int code, string _description, string url)
		{
			reply.response = _response;
			reply.responsecode = code;
			reply.description = _description;
			reply.responseurl = url;
			return reply;
		}

		public static string Decrypt(string encrypted_string)
		{
			string retval = encrypted_string;
			return retval;
		}

		public static string Encrypt(string unencrypted_string)
		{
			string retval = unencrypted_string;
			return retval;
		}

		/// <summary>
		/// Percent-escapes the whole string with Uri.EscapeDataString, then applies XMLEncode to
		/// the result.
		/// </summary>
		public static string UrlEncode(string s)
		{
			string trimmed = Uri.EscapeDataString(s);
			trimmed = XMLEncode(trimmed);
			return trimmed;
		}

		/// <summary>
		/// "&amp;" is replaced first, so the entities added later aren't escaped again. For
		/// example, "&lt;" becomes "&amp;lt;" and not "&amp;amp;lt;". A null input gives "".
		/// </summary>
		public static string XMLEncode(string s)
		{
			string retval = string.Empty;
			if (s != null)
			{
				retval = s;
				retval = retval.Replace("&", "&amp;");
				retval = retval.Replace("<", "&lt;");
				retval = retval.Replace(">", "&gt;");
				retval = retval.Replace("'", "&apos;");
				retval = retval.Replace("\"", "&quot;");
			}
			return retval;
		}

		public static string XMLDecode(string s)
		{
			string retval = string.Empty;
			if (s != null)
			{
				retval = s;
				// Line breaks are stripped from the text, not only from the entities.
				retval = retval.Replace("\r", "");
				retval = retval.Replace("\n", "");
				retval = retval.Replace("&lt;", "<");
				retval = retval.Replace("&gt;", ">");
				retval = retval.Replace("&quot;", "\"");
				retval = retval.Replace("&apos;", "'");
				// "&amp;" is decoded last, so "&amp;lt;" becomes "&lt;" and is not decoded a
				// second time into "<".
				retval = retval.Replace("&amp;", "&");
			}
			return retval;
		}

		/// <summary>
		/// Returns new_filename on success and "" on failure or when the source is missing. Log
		/// must not be null. Any existing target is deleted first, because File.Move fails when the
		/// destination exists.
		/// </summary>
		internal static string SafeFileRename(string old_filename, string new_filename, delLog Log)
		{
			string retval = "";
			if (System.IO.File.Exists(old_filename))
			{
				// Allows up to three attempts, with a one-second pause after each failure, for
				// example while another process holds the file.
				int safetycounter = 3; 
				bool moved = false;
				do
				{
					try
					{
						if (System.IO.File.Exists(new_filename))
							Log("SafeFileRename : new_filename (" + new_filename + ") already exists.", false);
						if (System.IO.File.Exists(new_filename))
						{
							System.IO.File.Delete(new_filename);
							Log("SafeFileRename : pre-existing new_filename deleted", false);
						}
						System.IO.File.Move(old_filename, new_filename);
						Log("SafeFileRename : old_filename (" + old_filename + ") renamed to new_filename (" + new_filename + ")", false);
						moved = true;
						retval = new_filename;
					}
					catch (Exception E)
					{
						safetycounter--;
						Log("SafeFileRename encountered an exception (" + safetycounter.ToString() + "): " + E.Message, false);
						System.Threading.Thread.Sleep(1000);	
					}
					if (moved) break;
				}
				while (safetycounter > 0);
			}
			else
			{
				Log("SafeFileRename : old_filename (" + old_filename + ") does not exist", false);
			}
			return retval;
		}

		/// <summary>
		/// Tags are matched without regard to case by searching an upper-cased copy, but the value
		/// is cut from raw_xml so its case is kept. For example,
		/// "&lt;Code&gt;a&amp;amp;b&lt;/Code&gt;" with token "code" gives x = 6 and y = 7, and the
		/// result is "a&amp;b". Only the first element is read. An empty element, or a closing tag
		/// placed before the opening one, gives defaultvalue.
		/// </summary>
		public static string XMLExtract(string raw_xml, string token, string defaultvalue = "")
		{
			string retval = raw_xml.ToUpper();
			string starttoken = "<" + token.ToUpper().ToString() + ">";
			string endtoken = "</" + token.ToUpper().ToString() + ">";
			if (retval.Contains(starttoken) && retval.Contains(endtoken))
			{
				int x = retval.IndexOf(starttoken) + starttoken.Length;
				int y = retval.IndexOf(endtoken) - x;
				if (y > 0)
					return XMLDecode(raw_xml.Substring(x, y));
				else
					return defaultvalue;
			}
			else
			{
				return defaultvalue;
			}
		}

		/// <summary>
		/// A missing or non-numeric value yields 0.
		/// </summary>
		public static int XMLExtractI(string raw_xml, string token)
		{
			string s = XMLExtract(raw_xml, token);
			int retval = 0;
			if (!int.TryParse(s, out retval)) retval = 0; // return to retval by reference
			return retval;
		}

		/// <summary>
		/// Every line, including the last, gets Environment.NewLine appended, so "a\nb" comes back
		/// as "a" + NewLine + "b" + NewLine. An empty file gives "".
		/// </summary>
		internal static string ReadLockedFileAllText(string filename)
		{
			//*-*-*-* Allow file open by another process while still reading
			string retval = "";
			// FileShare.ReadWrite lets other processes keep the file open for reading or writing while it is being read.
			System.IO.FileStream fileStream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
			using (System.IO.StreamReader sr = new System.IO.StreamReader(fileStream))
			{
				while (!sr.EndOfStream)
				{
					string s = sr.ReadLine();
					retval += s + System.Environment.NewLine;
				}
				sr.Close();
			}
			fileStream.Close();
			return retval;
		}

		private enum parse_mode { none, starttag, body, probation, endtag };
		/// <summary>
		/// A character-level state machine that stores only leaf elements. For
		/// "&lt;a&gt;&lt;b&gt;1&lt;/b&gt;&lt;c&gt;2&lt;/c&gt;&lt;/a&gt;" it adds b=1 and c=2,
		/// because a nested "&lt;" replaces the outer tag before it closes. Text between &lt; and
		/// &gt; becomes the whole key, including any attributes. Closing tag names are never
		/// checked. Entries in fields2skip must be upper-case. A duplicate tag makes Dictionary.Add
		/// throw ArgumentException.
		/// </summary>
		public static void XMLExtractAll(string raw_xml,  Dictionary<string, string> userfields, List<string> fields2skip)
		{
			parse_mode mode = parse_mode.none;
			string tag = "";
			string body = "";
			foreach (char c in raw_xml.ToCharArray())
			{
				if (c == '<')
				{
					if (mode == parse_mode.none)
					{
						mode = parse_mode.starttag;
						tag = "";
						body = "";
						continue;
					}
					else if (mode == parse_mode.body)
						mode = parse_mode.probation;
					continue;
				}
				else if (c == '/')
				{
					if (mode == parse_mode.probation)
					{
						mode = parse_mode.endtag;
						if (!fields2skip.Contains(tag.ToUpper()))
						{
							userfields.Add(tag, body); //*-*-*-* finding MUCH later that this will be problematic, but allow anyway
							tag = "";
							body = "";
						}
					}
					else if (mode == parse_mode.body)
						body += c.ToString();
					// A "/" in start-tag or end-tag mode is dropped.
					continue;
				}
				else if (c == '>')
				{
					if (mode == parse_mode.starttag)
					{
						mode = parse_mode.body;
						continue;
					}
					else if (mode == parse_mode.endtag)
					{
						mode = parse_mode.none;
						continue;
					}
					continue;
				}
				switch (mode)
				{
					case parse_mode.starttag:
						tag += c.ToString();
						break;
					case parse_mode.body:
						body += c.ToString();
						break;
					case parse_mode.probation:
						// not an end tag, so this begins a new start tag
						mode = parse_mode.starttag;
						tag = c.ToString();
						body = "";
						break;
				}
			}
		}

		/// <summary>
		/// Whitespace-only and null values count as empty, both here and in the other query
		/// builders. Values are not escaped by these builders.
		/// </summary>
		public static string parameters(string parameter)
		{
			if (!string.IsNullOrEmpty(parameter))
			{
				if (parameter.Trim().Length > 0)
					return parameter;
				else
					return "";
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Prefixes "&amp;" so pairs can be chained after a first parameters() call, and a blank
		/// pair adds nothing.
		/// </summary>
		public static string and(string nextparameter)
		{
			if (!string.IsNullOrEmpty(nextparameter))
			{
				if (nextparameter.Trim().Length > 0)
					return "&" + nextparameter;
				else
					return "";
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Always emits the field, with an empty value when the value is blank, for example
		/// "name=".
		/// </summary>
		public static string required(string fieldname, string fieldvalue)
		{
			if (!string.IsNullOrEmpty(fieldvalue))
			{
				if (fieldvalue.Trim().Length > 0)
					return fieldname + "=" + fieldvalue;
				else
					return fieldname + "=";
			}
			else
			{
				return fieldname + "=";
			}
		}

		/// <summary>
		/// Drops the whole pair when the value is blank.
		/// </summary>
		public static string optional(string fieldname, string fieldvalue)
		{
			if (!string.IsNullOrEmpty(fieldvalue))
			{
				if (fieldvalue.Trim().Length > 0)
					return fieldname + "=" + fieldvalue;
				else
					return "";
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Uses defaultvalue when fieldvalue is blank or null.
		/// </summary>
		public static string defaulted(string fieldname, string fieldvalue, string defaultvalue)
		{
			if (!string.IsNullOrEmpty(fieldvalue))
			{
				if (fieldvalue.Trim().Length > 0)
					return fieldname + "=" + fieldvalue;
				else
					return fieldname + "=" + defaultvalue;
			}
			else
			{
				return fieldname + "=" + defaultvalue;
			}
		}

		public static string tabs(int num)
		{
			if (num > 0)
			{
				string retval = "";
				for (int i = 0; i < num; i++)
				{
					retval += "\t";
				}
				return retval;
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// The tabsafter tabs go inside the element, just before the closing tag. With encode
		/// false, fieldvalue is inserted as given.
		/// </summary>
		public static string xml(string fieldname, string fieldvalue, int tabsbefore = 0, int tabsafter = 0, bool encode = true)
		{
			if (encode)
				return tabs(tabsbefore) + "<" + fieldname + ">" + XMLEncode(fieldvalue) + tabs(tabsafter) + "</" + fieldname + ">";
			else
				return tabs(tabsbefore) + "<" + fieldname + ">" + fieldvalue + tabs(tabsafter) + "</" + fieldname + ">";
		}

		/// <summary>
		/// The element is left out entirely when the value is blank.
		/// </summary>
		public static string optionalxml(string fieldname, string fieldvalue, int tabsbefore, int tabsafter)
		{
			if (!string.IsNullOrEmpty(fieldvalue))
			{
				if (fieldvalue.Trim().Length > 0)
					return xml(fieldname, fieldvalue, tabsbefore, tabsafter, true);
				else
					return "";
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// This is a substring test, so "10" and "no1" both give "yes".
		/// </summary>
		public static string yesno(string s)
		{
			if ((s.ToUpper().Contains("YES")) || (s.ToUpper().Contains("TRUE")) || (s.ToUpper().Contains("1")))
				return "yes";
			else
				return "no";
		}

		public static string optionalyesno(string s)
		{
			// t is checked first, so input that matches both lists, such as "10" or "NOT TRUE",
			// gives "yes". Input matching neither, such as "maybe", gives "". "NONE" contains "NO"
			// and gives "no".
			bool t = s.ToUpper().Contains("YES") || s.ToUpper().Contains("TRUE") || s.ToUpper().Contains("1");
			bool f = s.ToUpper().Contains("NO") || s.ToUpper().Contains("FALSE") || s.ToUpper().Contains("0");
			if (!(t | f)) return "";
			else if (t) return "yes";
			else return "no";
		}

		public static int safe_str_to_int(string s, int dflt)
		{
			int retval = 0;
			if (int.TryParse(s, out retval)) // return to retval by reference
				return retval;
			else
				return dflt;
		}

		public static double safe_str_to_double(string s, double dflt)
		{
			double retval = 0.0;
			if (double.TryParse(s, out retval)) // return to retval by reference
				return retval;
			else
				return dflt;
		}

		public static bool safe_str_to_bool(string s, bool dflt = false)
		{
			// The pipes force a whole-entry match: "YES" becomes "|YES|" and matches, while "ES"
			// becomes "|ES|" and doesn't. s must not be null, since Trim is called on it.
			string x = "|" + s.Trim().ToUpper() + "|";
			string y = "|Y|YES|T|TRUE|1|";
			string n = "|N|NO|F|FALSE|0|";
			if (y.Contains(x))
				return true;
			if (n.Contains(x))
				return false;
			else
				return dflt;
		}

		public static DateTime safe_str_to_date(string s, DateTime dflt)
		{
			DateTime retval = dflt;
			// Parses with the current culture's formats.
			if (DateTime.TryParse(s, out retval)) // return to retval by reference
				return retval;
			else
				return dflt;
		}

		public static DateTime safe_str_to_datetime(string s, DateTime dflt)
		{
			DateTime retval = dflt;
			if (DateTime.TryParse(s, out retval)) // return to retval by reference
				return retval;
			else
				return dflt;
		}

		/// <summary>
		/// Gives the Julian day number by treating January and February as months 13 and 14 of the
		/// year before. For 2000-01-01 the month becomes 13 and the year 1999, giving 1 + 306 +
		/// 729635 + 499 - 19 + 4 + 1721119 = 2451545.
		/// </summary>
		public static long ConvertToJulian(DateTime Date)
		{
			int intMonth = Date.Month;
			int intDay = Date.Day;
			int intYear = Date.Year;
			if (intMonth < 3)
			{
				intMonth += 12;
				intYear--;
			}
			return intDay + (153 * intMonth - 457) / 5 + 365 * intYear + intYear / 4 - intYear / 100 + intYear / 400 + 1721119;
		}

		/// <summary>
		/// Luhn check on the digits, after all other characters are stripped. For
		/// "4111111111111111", reading from the right, the eight undoubled ones give sum1 = 8. The
		/// doubled digits give seven 2s and one 8, so sum2 = 22. The total is 30, a multiple of 10,
		/// so the number is valid.
		/// </summary>
		public static bool IsAValidCreditCardNumber(string creditCardNumber)
		{
			Regex numeralOnlyRegex = new Regex(@"[^0-9]");
			creditCardNumber = numeralOnlyRegex.Replace(creditCardNumber, string.Empty);
			int creditCardLength = creditCardNumber.Length;
			if ((creditCardLength < 13) || (creditCardLength > 16))
				return false;
			int sum1 = 0;
			int sum2 = 0;
			char[] reverseCardNumber = new char[creditCardLength];
			reverseCardNumber = creditCardNumber.ToCharArray();
			Array.Reverse(reverseCardNumber, 0, creditCardLength);
			for (int i = 0; i < creditCardLength; i++)
			{
				if (i % 2 == 0)
				{
					// Subtracting 48, the code of '0', turns a digit character into its value.
					sum1 += Convert.ToInt32(reverseCardNumber.GetValue(i)) - 48;
				}
				else
				{
					int reducedResult = (Convert.ToInt32(reverseCardNumber[i]) - 48) * 2;
					if (reducedResult > 9)
						reducedResult = reducedResult - 9;
					sum2 += reducedResult;
				}
			}
			if ((sum1 + sum2) % 10 == 0)
				return true;
			else
				return false;
		}

		public static bool isVisa(string creditCardNumber)
		{
			return Regex.IsMatch(creditCardNumber, @"^4[0-9]{12}(?:[0-9]{3})?$", RegexOptions.None);
		}

		public static bool isMasterCard(string creditCardNumber)
		{
			return Regex.IsMatch(creditCardNumber, @"^5[1-5][0-9]{14}$", RegexOptions.None);
		}

		public static bool isAmericanExpress(string creditCardNumber)
		{
			return Regex.IsMatch(creditCardNumber, @"^3[47][0-9]{13}$", RegexOptions.None);
		}

		public static bool isDiscover(string creditCardNumber)
		{
			return Regex.IsMatch(creditCardNumber, @"^6(?:011|5[0-9]{2})[0-9]{12}$", RegexOptions.None);
		}

		/// <summary>
		/// The four patterns start with different first digits, so the order of checks doesn't
		/// change the result. Unlike the Luhn check, the input must be digits only, because spaces
		/// or dashes fail every pattern.
		/// </summary>
		public static string CardType(string cardnumber)
		{
			if (cUtilities.isVisa(cardnumber))
				return "Visa";
			else if (cUtilities.isMasterCard(cardnumber))
				return "MasterCard";
			else if (cUtilities.isAmericanExpress(cardnumber))
				return "American Express";
			else if (cUtilities.isDiscover(cardnumber))
				return "Discover";
			else
				return "";
		}

		public static bool isExpired(int m, int y)
		{
			bool expired = false;
			int cm = System.DateTime.Today.Month;
			int cy = System.DateTime.Today.Year % 100; //get yr in two digit fmt
			// Both years are compared in two-digit form, so 2031 and 31 are treated alike.
			y = y % 100; //check to see if passed yr is 2 digit only, if not, get two-digit year
			if (y > cy)
				expired = true;
			else if (y == cy)
				expired = (m >= cm);
			return !expired;
		}

		public static string Char2CardName(string symbol)
		{
			if (symbol == "V")
				return "Visa";
			else if (symbol == "M")
				return "Mastercard";
			else if (symbol == "A")
				return "Amex";
			else if (symbol == "D")
				return "Discover";
			else
				return "Unknown";
		}

		public static string no_commas(string p)
		{
			char[] arr = p.ToCharArray();
			string retval = "";
			foreach (char c in arr)
			{
				if (c != ',')
				{
					retval += c.ToString();
				}
			}
			return retval;
		}
		public static string add_double_quotes(string p)
		{
			return "\"" + p + "\"";
		}
		public static string remove_double_quotes(string p)
		{
			char[] arr = p.ToCharArray();
			string retval = "";
			foreach (char c in arr)
			{
				if (c != '"')
				{
					retval += c.ToString();
				}
			}
			return retval;
		}

		/// <summary>
		/// Quote characters toggle quoted mode and are never kept, so a doubled quote inside a
		/// field disappears. With quotes present a trailing empty field is dropped: "\"a\",b,"
		/// gives [a, b]. Without quotes Split keeps it: "a,b," gives [a, b, ""].
		/// </summary>
		internal static List<string> Smart_CSV_Reader(string csv)
		{
			List<string> retval = new List<string>();
			if (csv.Contains('"'))
			{
				bool in_quote = false;
				string token = "";
				int len = csv.Length;
				for (int i = 0; i < len; i++)
				{
					char c = csv[i];
					switch (c)
					{
						case '"':
							in_quote = !in_quote;
							break;
						case ',':
							if (in_quote)
								token += c.ToString();
							else
							{
								retval.Add(token);
								token = "";
							}
							break;
						default:
							token += c.ToString();
							break;
					}
				}
				if (token.Length > 0)
					retval.Add(token);
			}
			else
			{
				string[] arr = csv.Split(',');
				for (int i = 0; i < arr.Length; i++)
					retval.Add(arr[i]);
			}
			return retval;
		}



	}




	//--------------------------------
	public class cHttpPostReply
	{
		/// <summary>
		/// Calling Clear here leaves every field as "" rather than null, so callers can read fields
		/// without null checks.
		/// </summary>
		public cHttpPostReply()
		{
			Clear();
		}

		public void Clear()
		{
			response = "";
			responsecode = "";
			description = "";
			responseurl = "";
			recvdata = "";
			senddata = "";
		}

		public string response;
		public string responsecode;
		public string description;
		public string responseurl;

		public string recvdata;
		public string senddata;
	}
	//--------------------------------
	public class cHttpPostReplyText
	{
		public cHttpPostReplyText()
		{
			Clear();
		}

		public void Clear()
		{
			response = "";
			// A responsecode of -1 means no outcome has been recorded. HttpPostText sets it to 0
			// for success and 2 for errors.
			responsecode = -1;
			description = "";
			responseurl = "";
			datablock = "";
			recvdata = "";
			senddata = "";
		}

		public string response;
		public int responsecode;
		public string description;
		public string responseurl;

		/// <summary>
		/// datablock holds the body only after a 200 reply. recvdata holds whatever body was read,
		/// including error text.
		/// </summary>
		public string datablock;
		public string recvdata;
		public string senddata;
	}






}
