/*
 * Client for a set of recurring-billing web calls. Each of the five call methods serializes its
 * request, posts it to a path under StatsURL through Utility.HttpPost with the shared Proxy and
 * UsePreconfigProxy settings, and fills a typed reply. They all follow the same steps: a zero
 * timeout becomes 60, raw sent and received text is copied only when Debug is on, and a transport
 * response other than SUCCESS is copied through and returned at once. Otherwise the status fields
 * and the datablock are read from the returned XML. Test is consulted only when a URL is blank,
 * and both URL fields start non-empty.
 */
using System.Net;

namespace VelriDor
{
	public class cVelriDor
	{
		/// <summary>
		/// When true, each call copies the raw posted and received text into the reply's SendData
		/// and RecvData.
		/// </summary>
		bool _debug = false;
		public bool Debug
		{
			get { return _debug; }
			set { _debug = value; }
		}
		bool _test=false;
		public bool Test
		{
			get { return _test; }
			set { _test = value; }
		}

		/// <summary>
		/// Starts non-empty, so the getter's fallbacks are reached only if this field is blank.
		/// Setting Test later does not switch a URL that is already stored.
		/// </summary>
		private string _transURL ="https://trans.taldeto.com";
		public string TransURL
		{
			get {
				if (_transURL.Trim().Length>0) return _transURL;
				if (_test==true) return default_devURL;
				return default_transURL;
			}
			set {
				// A blank or whitespace value is replaced at assignment time by the dev default
				// when Test is true, else by the trans default. To move to the dev URL, set Test
				// first and then assign an empty string. A non-blank value is stored untrimmed,
				// and a null value throws at the Trim call.
				string _new = (value.Trim().Length==0) ? (_test==true ? default_devURL : default_transURL) : value;
				if (_transURL!=_new)
				{
					_transURL = _new; 
				}
			}
		}
		/// <summary>
		/// Base for every endpoint called below; each call appends /recurring/recurring.asmx/ and
		/// its operation name.
		/// </summary>
		private string _statsURL = "https://stats.taldeto.com";
		public string StatsURL
		{
			get {
				if (_statsURL.Trim().Length>0) return _statsURL;
				if (_test==true) return default_devURL;
				return default_statsURL;
			}
			set {
				// Same blank handling as TransURL, with the stats default taking the place of the
				// trans default.
				string _new = (value.Trim().Length==0) ? (_test==true ? default_devURL : default_statsURL) : value;
				if (_statsURL!=_new)
				{
					_statsURL = _new; 
				}
			}
		}

		public System.Net.IWebProxy Proxy;	// if present this will be used to connect to the URL
		public bool UsePreconfigProxy;

		/// <summary>
		/// A timeout of 0 is treated as 60, and any other value, negative included, is passed to
		/// Utility.HttpPost unchanged.
		/// </summary>
		public cGetRecurringReply GetRecurring(cGetRecurringRequest request, int timeout=60)
		{
			cGetRecurringReply r = new cGetRecurringReply();

			string URL = StatsURL+"/recurring/recurring.asmx/GetRecurring";
			// An Active value of ALL in any letter case sends the request to GetRecurringAll
			// instead; ToUpper is called on request.Active, so it must not be null.
			if (request.Active.ToUpper()=="ALL") URL = StatsURL+"/recurring/recurring.asmx/GetRecurringAll";

			string PostData = request.Serialize();
			if (timeout==0) timeout = 60;
			HttpPostReply httpRetVal = Utility.HttpPost(URL,PostData,timeout,Proxy,UsePreconfigProxy);
			if (Debug==true) { r.SendData = httpRetVal.senddata; r.RecvData = httpRetVal.recvdata; }

			// Trimming and upper-casing let the check accept SUCCESS in any case or with
			// surrounding spaces. On any other transport result, the reply carries HttpPost's own
			// status fields and no datablock is read.
			if (httpRetVal.response.Trim().ToUpper()!="SUCCESS")
			{
				r.Response      = httpRetVal.response;
				r.ResponseCode  = httpRetVal.responsecode;
				r.Description   = httpRetVal.description;
				r.ResponseUrl   = httpRetVal.responseurl;
				return r;
			}

			// From here the status fields come from tags in the service's XML body rather than
			// from the transport result.
			string _XML = httpRetVal.recvdata;
			r.Response =      Utility.XMLExtract(_XML,"response"         );
			r.ResponseCode =  Utility.XMLExtract(_XML,"responsecode"     );
			r.Description =   Utility.XMLExtract(_XML,"description"      );
			r.ResponseUrl =   Utility.XMLExtract(_XML,"responseurl"      );

			// The datablock text is passed as extracted to the reply's SetDataBlock.
			string datablock = Utility.XMLExtract(_XML,"datablock");
			r.SetDataBlock(datablock);

			return r;
		}

		/// <summary>
		/// Same flow as GetRecurring, against the GetSingleRecurringRecord endpoint and with no ALL
		/// switch.
		/// </summary>
		public cGetSingleRecurringRecordReply GetSingleRecurringRecord(cGetSingleRecurringRecordRequest request, int timeout=60)
		{
			cGetSingleRecurringRecordReply r = new cGetSingleRecurringRecordReply();

			string URL = StatsURL+"/recurring/recurring.asmx/GetSingleRecurringRecord";
			string PostData = request.Serialize();
			if (timeout==0) timeout = 60;
			HttpPostReply httpRetVal = Utility.HttpPost(URL,PostData,timeout,Proxy,UsePreconfigProxy);
			if (Debug==true) { r.SendData = httpRetVal.senddata; r.RecvData = httpRetVal.recvdata; }

			if (httpRetVal.response.Trim().ToUpper()!="SUCCESS")
			{
				r.Response      = httpRetVal.response;
				r.ResponseCode  = httpRetVal.responsecode;
				r.Description   = httpRetVal.description;
				r.ResponseUrl   = httpRetVal.responseurl;
				return r;
			}

			string _XML = httpRetVal.recvdata;
			r.Response =      Utility.XMLExtract(_XML,"response"         );
			r.ResponseCode =  Utility.XMLExtract(_XML,"responsecode"     );
			r.Description =   Utility.XMLExtract(_XML,"description"      );
			r.ResponseUrl =   Utility.XMLExtract(_XML,"responseurl"      );

			string datablock = Utility.XMLExtract(_XML,"datablock");
			r.SetDataBlock(datablock);

			return r;
		}

		/// <summary>
		/// Same flow as GetRecurring, against the GetRecurTrans endpoint and with no ALL switch.
		/// </summary>
		public cGetRecurTransReply GetRecurTrans(cGetRecurTransRequest request, int timeout = 60)
		{
			cGetRecurTransReply r = new cGetRecurTransReply();

			string URL = StatsURL+"/recurring/recurring.asmx/GetRecurTrans";
			string PostData = request.Serialize();
			if (timeout==0) timeout = 60;
			HttpPostReply httpRetVal = Utility.HttpPost(URL,PostData,timeout,Proxy,UsePreconfigProxy);
			if (Debug==true) { r.SendData = httpRetVal.senddata; r.RecvData = httpRetVal.recvdata; }

			if (httpRetVal.response.Trim().ToUpper()!="SUCCESS")
			{
				r.Response      = httpRetVal.response;
				r.ResponseCode  = httpRetVal.responsecode;
				r.Description   = httpRetVal.description;
				r.ResponseUrl   = httpRetVal.responseurl;
				return r;
			}

			string _XML = httpRetVal.recvdata;
			r.Response =      Utility.XMLExtract(_XML,"response"         );
			r.ResponseCode =  Utility.XMLExtract(_XML,"responsecode"     );
			r.Description =   Utility.XMLExtract(_XML,"description"      );
			r.ResponseUrl =   Utility.XMLExtract(_XML,"responseurl"      );

			string datablock = Utility.XMLExtract(_XML,"datablock");
			r.SetDataBlock(datablock);

			return r;
		}

		/// <summary>
		/// Same flow as GetRecurring, against the GetRecurCheckTrans endpoint and with no ALL
		/// switch.
		/// </summary>
		public cGetRecurCheckTransReply GetRecurCheckTrans(cGetRecurCheckTransRequest request, int timeout = 60)
		{
			cGetRecurCheckTransReply r = new cGetRecurCheckTransReply();

			string URL = StatsURL+"/recurring/recurring.asmx/GetRecurCheckTrans";
			string PostData = request.Serialize();
			if (timeout==0) timeout = 60;
			HttpPostReply httpRetVal = Utility.HttpPost(URL,PostData,timeout,Proxy,UsePreconfigProxy);
			if (Debug==true) { r.SendData = httpRetVal.senddata; r.RecvData = httpRetVal.recvdata; }

			if (httpRetVal.response.Trim().ToUpper()!="SUCCESS")
			{
				r.Response      = httpRetVal.response;
				r.ResponseCode  = httpRetVal.responsecode;
				r.Description   = httpRetVal.description;
				r.ResponseUrl   = httpRetVal.responseurl;
				return r;
			}

			string _XML = httpRetVal.recvdata;
			r.Response =      Utility.XMLExtract(_XML,"response"         );
			r.ResponseCode =  Utility.XMLExtract(_XML,"responsecode"     );
			r.Description =   Utility.XMLExtract(_XML,"description"      );
			r.ResponseUrl =   Utility.XMLExtract(_XML,"responseurl"      );

			string datablock = Utility.XMLExtract(_XML,"datablock");
			r.SetDataBlock(datablock);

			return r;
		}

		//This call allows you to post a new recurring request. 
		public cPostRecurringReply PostRecurring(cPostRecurringRequest request,int timeout = 60)
		{
			cPostRecurringReply r = new cPostRecurringReply();

			string URL = StatsURL+"/recurring/recurring.asmx/PostRecurring";

			// PostData is the XMLRecurPost= key plus the request element built by
			// cPostRecurringRequest.Serialize.
			string PostData = request.Serialize();
			if (timeout==0) timeout = 60;
			HttpPostReply httpRetVal = Utility.HttpPost(URL,PostData,timeout,Proxy,UsePreconfigProxy);
			if (Debug==true) { r.SendData = httpRetVal.senddata; r.RecvData = httpRetVal.recvdata; }

			if (httpRetVal.response.Trim().ToUpper()!="SUCCESS")
			{
				r.Response      = httpRetVal.response;
				r.ResponseCode  = httpRetVal.responsecode;
				r.Description   = httpRetVal.description;
				r.ResponseUrl   = httpRetVal.responseurl;
				return r;
			}

			string _XML = httpRetVal.recvdata;
			r.Response =      Utility.XMLExtract(_XML,"response"         );
			r.ResponseCode =  Utility.XMLExtract(_XML,"responsecode"     );
			r.Description =   Utility.XMLExtract(_XML,"description"      );
			r.ResponseUrl =   Utility.XMLExtract(_XML,"responseurl"      );

			string datablock = Utility.XMLExtract(_XML,"datablock");
			r.SetDataBlock(datablock);

			return r;
		}

		/// <summary>
		/// These static defaults are shared by all instances and read only when a URL is assigned
		/// blank or read while blank, so changing them does not alter a URL already stored.
		/// </summary>
		public static string default_transURL = "https://trans.taldeto.com";
		public static string default_statsURL = "https://stats.taldeto.com";
		public static string default_devURL = "http://test.taldeto.com";
		public string Version = "2.0.0";

		public cVelriDor()
		{
		}
	}
}
