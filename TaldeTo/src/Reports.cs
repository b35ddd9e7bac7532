/*
 * Wraps a set of reporting web-service calls. Each public method pair, one blocking and one
 * Task-based, serializes a nested request object into a parameter string and posts it through
 * Utility.HttpPost or Utility.HttpPostAsync to a base URL plus a fixed path. The reply is then
 * turned into a nested reply object. Base URLs, proxy and the debug switch are not stored here;
 * they are read through properties that forward to a TaldeTo parent, which is created on first
 * touch if none was supplied. A non-SUCCESS status keeps only the status fields; otherwise
 * DeSerialize pulls status and report text from the received XML, and property setters split that
 * text into record objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
namespace TaldeTo
{
	/// <summary>
	/// All connection settings live on Parent rather than on this object. Several Reports instances
	/// built around the same TaldeTo therefore share URLs, proxy and debug state, and a change made
	/// through one of them is seen by the others.
	/// </summary>
	public class Reports
	{
		/// <summary>
		/// Public and replaceable at any time. Every forwarding property below creates a new
		/// TaldeTo when this is null, so setting it to null later makes the next property access
		/// start from a freshly constructed parent, and settings stored on the old one no longer
		/// apply.
		/// </summary>
		public TaldeTo Parent;
		/// <summary>
		/// Base address that the seven transaction-side endpoint paths are appended to. The getter
		/// and the setter both create Parent first when it is missing, so even reading this value
		/// has the side effect of allocating a parent.
		/// </summary>
		public string transURL
		{
			get
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				return Parent.transURL;
			}
			set
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				Parent.transURL = value;
			}
		}
		/// <summary>
		/// Base address used only by GetClosedBatchTransactions, GetOpenBatch and their async
		/// forms. The path is joined by plain string concatenation, so a value that already ends in
		/// a slash produces a doubled slash before wswebservices.
		/// </summary>
		public string statsURL
		{
			get
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				return Parent.statsURL;
			}
			set
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				Parent.statsURL = value;
			}
		}
		/// <summary>
		/// Passed on every post together with UsePreconfigProxy; how the two interact is decided
		/// inside Utility.HttpPost and Utility.HttpPostAsync, not here.
		/// </summary>
		public System.Net.IWebProxy Proxy
		{
			get
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				return Parent.Proxy;
			}
			set
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				Parent.Proxy = value;
			}
		}
		/// <summary>
		/// Forwarded flag handed to each Utility post call alongside Proxy. Like the other
		/// forwarders, touching it creates Parent when none exists yet.
		/// </summary>
		public bool UsePreconfigProxy
		{
			get
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				return Parent.UsePreconfigProxy;
			}
			set
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				Parent.UsePreconfigProxy = value;
			}
		}
		/// <summary>
		/// Read after each post returns. When true, the raw sent and received text is copied onto
		/// the reply on both the failure and the success path; when false those two reply fields
		/// keep the empty strings set by the reply's Clear.
		/// </summary>
		public bool debug
		{
			get
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				return Parent.debug;
			}
			set
			{
				if (Parent == null)
				{
					Parent = new TaldeTo();
				}
				Parent.debug = value;
			}
		}
		/// <summary>
		/// Relative endpoint paths, concatenated after transURL or statsURL with no separator
		/// added. For example, a transURL of X gives X/wswebservices/reports.asmx/GetBatchHistory2.
		/// They are instance fields rather than constants, so code in the same assembly can repoint
		/// a single call without touching the others.
		/// </summary>
		internal string GetBatchHistoryBaseUrl = "/wswebservices/reports.asmx/GetBatchHistory2";
		internal string GetSettledBatchHistoryBaseUrl = "/wswebservices/reports.asmx/GetSettledBatchHistory";
		internal string GetDailySummaryBaseUrl = "/wswebservices/reports.asmx/GetDailySummary";
		internal string GetBatchSummaryBaseUrl = "/wswebservices/reports.asmx/GetBatchSummary2";
		internal string SearchTransactionsBaseUrl = "/wswebservices/reports.asmx/SearchTransactions5";
		internal string GetTransactionDetailsBaseUrl = "/wswebservices/reports.asmx/GetTransactionDetails4";
		internal string GetOpenAuthsBaseUrl = "/wswebservices/reports.asmx/GetOpenAuths2";
		/// <summary>
		/// This path and the one below are joined to statsURL by their callers; every other path in
		/// this list is joined to transURL.
		/// </summary>
		internal string GetClosedBatchTransactionsBaseUrl = "/wswebservices/reports.asmx/GetClosedBatchTransactions2";
		internal string GetOpenBatchBaseUrl = "/wswebservices/reports.asmx/GetOpenBatch2";
		/// <summary>
		/// Leaves Parent null. The first read or write of any forwarding property then creates it.
		/// </summary>
		public Reports()
		{
		}

		/// <summary>
		/// Assigning through the debug property creates Parent before the flag is stored, so this
		/// instance always owns a fresh parent afterwards.
		/// </summary>
		public Reports(bool Debug)
		{
			debug = Debug;
		}

		/// <summary>
		/// transURL is assigned first, which creates Parent. statsURL is then stored on that same
		/// parent object.
		/// </summary>
		public Reports(string transurl, string statsurl)
		{
			transURL = transurl;
			statsURL = statsurl;
		}

		/// <summary>
		/// Three forwarding setters in a row. Only the first creates Parent; the next two reuse it.
		/// </summary>
		public Reports(string transurl, string statsurl, bool Debug)
		{
			transURL = transurl;
			statsURL = statsurl;
			debug = Debug;
		}

		/// <summary>
		/// Adopts an existing TaldeTo so its URLs, proxy and debug flag are shared. Passing null
		/// defers to the lazy creation in the forwarding properties.
		/// </summary>
		public Reports(TaldeTo parent)
		{
			Parent = parent;
		}

		/// <summary>
		/// Blocking call for batch history. A timeout of 0 becomes 60, while any other value,
		/// negative ones included, reaches Utility.HttpPost unchanged. On a non-SUCCESS status only
		/// response, responsecode, description and responseurl are copied, and batches stays the
		/// empty list created by the reply's constructor.
		/// </summary>
		public Reports.GetBatchHistoryReply GetBatchHistory(Reports.GetBatchHistoryRequest request, int timeout = 60)
		{
			Reports.GetBatchHistoryReply getBatchHistoryReply = new Reports.GetBatchHistoryReply();
			string uRL = transURL + GetBatchHistoryBaseUrl;
			// The request is serialized before the timeout is adjusted and before anything is
			// sent. A null request therefore throws NullReferenceException here, before any
			// network traffic.
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			// Debug capture comes before the status test, so failed calls also carry the raw
			// traffic when debug is on.
			if (debug)
			{
				getBatchHistoryReply.senddata = httpPostReply.senddata;
				getBatchHistoryReply.recvdata = httpPostReply.recvdata;
			}
			// Trim and ToUpper make the test tolerant of case and outer spaces. " Success " counts
			// as success, while "SUCCESSFUL" or an empty string sends control down the failure
			// path.
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getBatchHistoryReply.response = httpPostReply.response;
				getBatchHistoryReply.responsecode = httpPostReply.responsecode;
				getBatchHistoryReply.description = httpPostReply.description;
				getBatchHistoryReply.responseurl = httpPostReply.responseurl;
				return getBatchHistoryReply;
			}
			// On success the status fields are re-read from the received XML instead of being
			// taken from httpPostReply. The internal Batches setter then splits the report into
			// BatchRecord objects.
			getBatchHistoryReply.DeSerialize(httpPostReply.recvdata);
			return getBatchHistoryReply;
		}

		/// <summary>
		/// Same steps as GetBatchHistory, but awaits Utility.HttpPostAsync. The single exit through
		/// result yields the same object the blocking form returns early.
		/// </summary>
		public async Task<Reports.GetBatchHistoryReply> GetBatchHistoryAsync(Reports.GetBatchHistoryRequest request, int timeout = 60)
		{
			Reports.GetBatchHistoryReply getBatchHistoryReply = new Reports.GetBatchHistoryReply();
			string uRL = transURL + GetBatchHistoryBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getBatchHistoryReply.senddata = httpPostReply.senddata;
				getBatchHistoryReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetBatchHistoryReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getBatchHistoryReply.response = httpPostReply.response;
				getBatchHistoryReply.responsecode = httpPostReply.responsecode;
				getBatchHistoryReply.description = httpPostReply.description;
				getBatchHistoryReply.responseurl = httpPostReply.responseurl;
				result = getBatchHistoryReply;
			}
			else
			{
				getBatchHistoryReply.DeSerialize(httpPostReply.recvdata);
				result = getBatchHistoryReply;
			}
			return result;
		}

		/// <summary>
		/// Posts to the settled-batch-history path on transURL. The flow matches GetBatchHistory,
		/// with the SettledBatches setter parsing the body on success.
		/// </summary>
		public Reports.GetSettledBatchHistoryReply GetSettledBatchHistory(Reports.GetSettledBatchHistoryRequest request, int timeout = 60)
		{
			Reports.GetSettledBatchHistoryReply getSettledBatchHistoryReply = new Reports.GetSettledBatchHistoryReply();
			string uRL = transURL + GetSettledBatchHistoryBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			// Proxy and UsePreconfigProxy are read at call time, so a change made through Parent
			// between calls takes effect on the next post.
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getSettledBatchHistoryReply.senddata = httpPostReply.senddata;
				getSettledBatchHistoryReply.recvdata = httpPostReply.recvdata;
			}
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getSettledBatchHistoryReply.response = httpPostReply.response;
				getSettledBatchHistoryReply.responsecode = httpPostReply.responsecode;
				getSettledBatchHistoryReply.description = httpPostReply.description;
				getSettledBatchHistoryReply.responseurl = httpPostReply.responseurl;
				return getSettledBatchHistoryReply;
			}
			// Only reached when the trimmed, upper-cased status equals SUCCESS. The list of
			// settled batches is built inside DeSerialize through the SettledBatches setter.
			getSettledBatchHistoryReply.DeSerialize(httpPostReply.recvdata);
			return getSettledBatchHistoryReply;
		}

		/// <summary>
		/// Async twin of GetSettledBatchHistory. Same URL, timeout rule, debug capture and status
		/// test.
		/// </summary>
		public async Task<Reports.GetSettledBatchHistoryReply> GetSettledBatchHistoryAsync(Reports.GetSettledBatchHistoryRequest request, int timeout = 60)
		{
			Reports.GetSettledBatchHistoryReply getSettledBatchHistoryReply = new Reports.GetSettledBatchHistoryReply();
			string uRL = transURL + GetSettledBatchHistoryBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getSettledBatchHistoryReply.senddata = httpPostReply.senddata;
				getSettledBatchHistoryReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetSettledBatchHistoryReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getSettledBatchHistoryReply.response = httpPostReply.response;
				getSettledBatchHistoryReply.responsecode = httpPostReply.responsecode;
				getSettledBatchHistoryReply.description = httpPostReply.description;
				getSettledBatchHistoryReply.responseurl = httpPostReply.responseurl;
				result = getSettledBatchHistoryReply;
			}
			else
			{
				getSettledBatchHistoryReply.DeSerialize(httpPostReply.recvdata);
				result = getSettledBatchHistoryReply;
			}
			return result;
		}

		/// <summary>
		/// Daily summary call against transURL. The reply is flat, so on success DeSerialize only
		/// copies named totals and builds no record list.
		/// </summary>
		public Reports.GetDailySummaryReply GetDailySummary(Reports.GetDailySummaryRequest request, int timeout = 60)
		{
			Reports.GetDailySummaryReply getDailySummaryReply = new Reports.GetDailySummaryReply();
			string uRL = transURL + GetDailySummaryBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			// Timeout has already been mapped from 0 to 60 at this point, so Utility never sees a
			// zero here.
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getDailySummaryReply.senddata = httpPostReply.senddata;
				getDailySummaryReply.recvdata = httpPostReply.recvdata;
			}
			// A non-SUCCESS reply leaves all the summary totals as empty strings from Clear, which
			// callers can test to tell "no data" from a failed call.
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getDailySummaryReply.response = httpPostReply.response;
				getDailySummaryReply.responsecode = httpPostReply.responsecode;
				getDailySummaryReply.description = httpPostReply.description;
				getDailySummaryReply.responseurl = httpPostReply.responseurl;
				return getDailySummaryReply;
			}
			getDailySummaryReply.DeSerialize(httpPostReply.recvdata);
			return getDailySummaryReply;
		}

		/// <summary>
		/// Async twin of GetDailySummary, awaiting Utility.HttpPostAsync.
		/// </summary>
		public async Task<Reports.GetDailySummaryReply> GetDailySummaryAsync(Reports.GetDailySummaryRequest request, int timeout = 60)
		{
			Reports.GetDailySummaryReply getDailySummaryReply = new Reports.GetDailySummaryReply();
			string uRL = transURL + GetDailySummaryBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getDailySummaryReply.senddata = httpPostReply.senddata;
				getDailySummaryReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetDailySummaryReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getDailySummaryReply.response = httpPostReply.response;
				getDailySummaryReply.responsecode = httpPostReply.responsecode;
				getDailySummaryReply.description = httpPostReply.description;
				getDailySummaryReply.responseurl = httpPostReply.responseurl;
				result = getDailySummaryReply;
			}
			else
			{
				getDailySummaryReply.DeSerialize(httpPostReply.recvdata);
				result = getDailySummaryReply;
			}
			return result;
		}

		/// <summary>
		/// Batch summary call against transURL. On success the reply keeps the batches element as
		/// raw text and does not split it into records.
		/// </summary>
		public Reports.GetBatchSummaryReply GetBatchSummary(Reports.GetBatchSummaryRequest request, int timeout = 60)
		{
			Reports.GetBatchSummaryReply getBatchSummaryReply = new Reports.GetBatchSummaryReply();
			string uRL = transURL + GetBatchSummaryBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getBatchSummaryReply.senddata = httpPostReply.senddata;
				getBatchSummaryReply.recvdata = httpPostReply.recvdata;
			}
			// Failure path: the four status fields come from httpPostReply rather than from the
			// received XML.
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getBatchSummaryReply.response = httpPostReply.response;
				getBatchSummaryReply.responsecode = httpPostReply.responsecode;
				getBatchSummaryReply.description = httpPostReply.description;
				getBatchSummaryReply.responseurl = httpPostReply.responseurl;
				return getBatchSummaryReply;
			}
			getBatchSummaryReply.DeSerialize(httpPostReply.recvdata);
			return getBatchSummaryReply;
		}

		/// <summary>
		/// Async twin of GetBatchSummary.
		/// </summary>
		public async Task<Reports.GetBatchSummaryReply> GetBatchSummaryAsync(Reports.GetBatchSummaryRequest request, int timeout = 60)
		{
			Reports.GetBatchSummaryReply getBatchSummaryReply = new Reports.GetBatchSummaryReply();
			string uRL = transURL + GetBatchSummaryBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getBatchSummaryReply.senddata = httpPostReply.senddata;
				getBatchSummaryReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetBatchSummaryReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getBatchSummaryReply.response = httpPostReply.response;
				getBatchSummaryReply.responsecode = httpPostReply.responsecode;
				getBatchSummaryReply.description = httpPostReply.description;
				getBatchSummaryReply.responseurl = httpPostReply.responseurl;
				result = getBatchSummaryReply;
			}
			else
			{
				getBatchSummaryReply.DeSerialize(httpPostReply.recvdata);
				result = getBatchSummaryReply;
			}
			return result;
		}

		/// <summary>
		/// Transaction search against transURL. On success the Transactions setter parses each
		/// transaction, unless the reply carries a record count in the transactions text.
		/// </summary>
		public Reports.SearchTransactionsReply SearchTransactions(Reports.SearchTransactionsRequest request, int timeout = 60)
		{
			Reports.SearchTransactionsReply searchTransactionsReply = new Reports.SearchTransactionsReply();
			string uRL = transURL + SearchTransactionsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			// The request body includes searchxml, built by SearchTransactionsRequest.Serialize,
			// as one URL-encoded parameter.
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				searchTransactionsReply.senddata = httpPostReply.senddata;
				searchTransactionsReply.recvdata = httpPostReply.recvdata;
			}
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				searchTransactionsReply.response = httpPostReply.response;
				searchTransactionsReply.responsecode = httpPostReply.responsecode;
				searchTransactionsReply.description = httpPostReply.description;
				searchTransactionsReply.responseurl = httpPostReply.responseurl;
				return searchTransactionsReply;
			}
			// DeSerialize sets recordcount twice: first from the whole body, then again inside the
			// Transactions setter. The final value is described in that setter.
			searchTransactionsReply.DeSerialize(httpPostReply.recvdata);
			return searchTransactionsReply;
		}

		/// <summary>
		/// Async twin of SearchTransactions.
		/// </summary>
		public async Task<Reports.SearchTransactionsReply> SearchTransactionsAsync(Reports.SearchTransactionsRequest request, int timeout = 60)
		{
			Reports.SearchTransactionsReply searchTransactionsReply = new Reports.SearchTransactionsReply();
			string uRL = transURL + SearchTransactionsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				searchTransactionsReply.senddata = httpPostReply.senddata;
				searchTransactionsReply.recvdata = httpPostReply.recvdata;
			}
			Reports.SearchTransactionsReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				searchTransactionsReply.response = httpPostReply.response;
				searchTransactionsReply.responsecode = httpPostReply.responsecode;
				searchTransactionsReply.description = httpPostReply.description;
				searchTransactionsReply.responseurl = httpPostReply.responseurl;
				result = searchTransactionsReply;
			}
			else
			{
				searchTransactionsReply.DeSerialize(httpPostReply.recvdata);
				result = searchTransactionsReply;
			}
			return result;
		}

		/// <summary>
		/// Single-transaction lookup against transURL. On success the Transaction setter fills one
		/// Transaction object instead of a list.
		/// </summary>
		public Reports.GetTransactionDetailsReply GetTransactionDetails(Reports.GetTransactionDetailsRequest request, int timeout = 60)
		{
			Reports.GetTransactionDetailsReply getTransactionDetailsReply = new Reports.GetTransactionDetailsReply();
			string uRL = transURL + GetTransactionDetailsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			// Same post call as the other reports. Only the URL and the serialized request body
			// differ between them.
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getTransactionDetailsReply.senddata = httpPostReply.senddata;
				getTransactionDetailsReply.recvdata = httpPostReply.recvdata;
			}
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getTransactionDetailsReply.response = httpPostReply.response;
				getTransactionDetailsReply.responsecode = httpPostReply.responsecode;
				getTransactionDetailsReply.description = httpPostReply.description;
				getTransactionDetailsReply.responseurl = httpPostReply.responseurl;
				return getTransactionDetailsReply;
			}
			// A failed status leaves transaction as the empty object created by Clear, not null,
			// so callers can read its fields without a null check.
			getTransactionDetailsReply.DeSerialize(httpPostReply.recvdata);
			return getTransactionDetailsReply;
		}

		/// <summary>
		/// Async twin of GetTransactionDetails.
		/// </summary>
		public async Task<Reports.GetTransactionDetailsReply> GetTransactionDetailsAsync(Reports.GetTransactionDetailsRequest request, int timeout = 60)
		{
			Reports.GetTransactionDetailsReply getTransactionDetailsReply = new Reports.GetTransactionDetailsReply();
			string uRL = transURL + GetTransactionDetailsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getTransactionDetailsReply.senddata = httpPostReply.senddata;
				getTransactionDetailsReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetTransactionDetailsReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getTransactionDetailsReply.response = httpPostReply.response;
				getTransactionDetailsReply.responsecode = httpPostReply.responsecode;
				getTransactionDetailsReply.description = httpPostReply.description;
				getTransactionDetailsReply.responseurl = httpPostReply.responseurl;
				result = getTransactionDetailsReply;
			}
			else
			{
				getTransactionDetailsReply.DeSerialize(httpPostReply.recvdata);
				result = getTransactionDetailsReply;
			}
			return result;
		}

		/// <summary>
		/// Open authorizations against transURL. Unlike most methods here, timeout has no default
		/// value, so callers must pass one; passing 0 still maps to 60.
		/// </summary>
		public Reports.GetOpenAuthsReply GetOpenAuths(Reports.GetOpenAuthsRequest request, int timeout)
		{
			Reports.GetOpenAuthsReply getOpenAuthsReply = new Reports.GetOpenAuthsReply();
			string uRL = transURL + GetOpenAuthsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getOpenAuthsReply.senddata = httpPostReply.senddata;
				getOpenAuthsReply.recvdata = httpPostReply.recvdata;
			}
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getOpenAuthsReply.response = httpPostReply.response;
				getOpenAuthsReply.responsecode = httpPostReply.responsecode;
				getOpenAuthsReply.description = httpPostReply.description;
				getOpenAuthsReply.responseurl = httpPostReply.responseurl;
				return getOpenAuthsReply;
			}
			// The OpenBatchReport setter reached from DeSerialize fills openauths from the
			// openauthreport element.
			getOpenAuthsReply.DeSerialize(httpPostReply.recvdata);
			return getOpenAuthsReply;
		}

		/// <summary>
		/// Async twin of GetOpenAuths. Timeout is also required here.
		/// </summary>
		public async Task<Reports.GetOpenAuthsReply> GetOpenAuthsAsync(Reports.GetOpenAuthsRequest request, int timeout)
		{
			Reports.GetOpenAuthsReply getOpenAuthsReply = new Reports.GetOpenAuthsReply();
			string uRL = transURL + GetOpenAuthsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getOpenAuthsReply.senddata = httpPostReply.senddata;
				getOpenAuthsReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetOpenAuthsReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getOpenAuthsReply.response = httpPostReply.response;
				getOpenAuthsReply.responsecode = httpPostReply.responsecode;
				getOpenAuthsReply.description = httpPostReply.description;
				getOpenAuthsReply.responseurl = httpPostReply.responseurl;
				result = getOpenAuthsReply;
			}
			else
			{
				getOpenAuthsReply.DeSerialize(httpPostReply.recvdata);
				result = getOpenAuthsReply;
			}
			return result;
		}

		/// <summary>
		/// One of only two calls built on statsURL rather than transURL. Everything else matches
		/// the other report methods.
		/// </summary>
		public Reports.GetClosedBatchTransactionsReply GetClosedBatchTransactions(Reports.GetClosedBatchTransactionsRequest request, int timeout = 60)
		{
			Reports.GetClosedBatchTransactionsReply getClosedBatchTransactionsReply = new Reports.GetClosedBatchTransactionsReply();
			// statsURL plus the GetClosedBatchTransactions2 path. If statsURL was never set, the
			// result depends on what a newly constructed TaldeTo holds.
			string uRL = statsURL + GetClosedBatchTransactionsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getClosedBatchTransactionsReply.senddata = httpPostReply.senddata;
				getClosedBatchTransactionsReply.recvdata = httpPostReply.recvdata;
			}
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getClosedBatchTransactionsReply.response = httpPostReply.response;
				getClosedBatchTransactionsReply.responsecode = httpPostReply.responsecode;
				getClosedBatchTransactionsReply.description = httpPostReply.description;
				getClosedBatchTransactionsReply.responseurl = httpPostReply.responseurl;
				return getClosedBatchTransactionsReply;
			}
			// The Batches setter reached from DeSerialize parses the closebatchreport element into
			// BatchTransaction records.
			getClosedBatchTransactionsReply.DeSerialize(httpPostReply.recvdata);
			return getClosedBatchTransactionsReply;
		}

		/// <summary>
		/// Async twin of GetClosedBatchTransactions, also using statsURL.
		/// </summary>
		public async Task<Reports.GetClosedBatchTransactionsReply> GetClosedBatchTransactionsAsync(Reports.GetClosedBatchTransactionsRequest request, int timeout = 60)
		{
			Reports.GetClosedBatchTransactionsReply getClosedBatchTransactionsReply = new Reports.GetClosedBatchTransactionsReply();
			string uRL = statsURL + GetClosedBatchTransactionsBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getClosedBatchTransactionsReply.senddata = httpPostReply.senddata;
				getClosedBatchTransactionsReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetClosedBatchTransactionsReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getClosedBatchTransactionsReply.response = httpPostReply.response;
				getClosedBatchTransactionsReply.responsecode = httpPostReply.responsecode;
				getClosedBatchTransactionsReply.description = httpPostReply.description;
				getClosedBatchTransactionsReply.responseurl = httpPostReply.responseurl;
				result = getClosedBatchTransactionsReply;
			}
			else
			{
				getClosedBatchTransactionsReply.DeSerialize(httpPostReply.recvdata);
				result = getClosedBatchTransactionsReply;
			}
			return result;
		}

		/// <summary>
		/// Open batch call on statsURL. Like GetOpenAuths, its timeout parameter has no default.
		/// </summary>
		public Reports.GetOpenBatchReply GetOpenBatch(Reports.GetOpenBatchRequest request, int timeout)
		{
			Reports.GetOpenBatchReply getOpenBatchReply = new Reports.GetOpenBatchReply();
			string uRL = statsURL + GetOpenBatchBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = Utility.HttpPost(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getOpenBatchReply.senddata = httpPostReply.senddata;
				getOpenBatchReply.recvdata = httpPostReply.recvdata;
			}
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getOpenBatchReply.response = httpPostReply.response;
				getOpenBatchReply.responsecode = httpPostReply.responsecode;
				getOpenBatchReply.description = httpPostReply.description;
				getOpenBatchReply.responseurl = httpPostReply.responseurl;
				return getOpenBatchReply;
			}
			// DeSerialize feeds the openbatchreport element to the OpenBatchReport setter, which
			// fills openbatchs.
			getOpenBatchReply.DeSerialize(httpPostReply.recvdata);
			return getOpenBatchReply;
		}

		/// <summary>
		/// Async twin of GetOpenBatch. Timeout is required and 0 is still mapped to 60.
		/// </summary>
		public async Task<Reports.GetOpenBatchReply> GetOpenBatchAsync(Reports.GetOpenBatchRequest request, int timeout)
		{
			Reports.GetOpenBatchReply getOpenBatchReply = new Reports.GetOpenBatchReply();
			string uRL = statsURL + GetOpenBatchBaseUrl;
			string data = request.Serialize();
			if (timeout == 0)
			{
				timeout = 60;
			}
			HttpPostReply httpPostReply = await Utility.HttpPostAsync(uRL, data, timeout, Proxy, UsePreconfigProxy);
			if (debug)
			{
				getOpenBatchReply.senddata = httpPostReply.senddata;
				getOpenBatchReply.recvdata = httpPostReply.recvdata;
			}
			Reports.GetOpenBatchReply result;
			if (httpPostReply.response.Trim().ToUpper() != "SUCCESS")
			{
				getOpenBatchReply.response = httpPostReply.response;
				getOpenBatchReply.responsecode = httpPostReply.responsecode;
				getOpenBatchReply.description = httpPostReply.description;
				getOpenBatchReply.responseurl = httpPostReply.responseurl;
				result = getOpenBatchReply;
			}
			else
			{
				getOpenBatchReply.DeSerialize(httpPostReply.recvdata);
				result = getOpenBatchReply;
			}
			return result;
		}

		/// <summary>
		/// One entry of a batch-history report. Every value, counts and amounts included, is kept
		/// as the raw text extracted from XML, so callers must parse numbers themselves.
		/// </summary>
		public class BatchRecord
		{
			public string id;

			public string batchdate;

			public string merchantid;

			public string batchnumber;

			public string recordcount;

			public string amount;

			public string salescount;

			public string salesamount;

			public string refundcount;

			public string refundamount;

			public string responsecode;

			public string responsetext;

			public string errorcodes;

			public string errordata;

			/// <summary>
			/// Calling Clear from the constructor guarantees that no string field starts out null.
			/// </summary>
			public BatchRecord()
			{
				this.Clear();
			}

			/// <summary>
			/// Resets every field to an empty string. The Batches setter relies on this, since
			/// fields whose elements are absent are overwritten only with whatever
			/// Utility.XMLExtract returns.
			/// </summary>
			public void Clear()
			{
				this.id = "";
				this.batchdate = "";
				this.merchantid = "";
				this.batchnumber = "";
				this.recordcount = "";
				this.amount = "";
				this.salescount = "";
				this.salesamount = "";
				this.refundcount = "";
				this.refundamount = "";
				this.responsecode = "";
				this.responsetext = "";
				this.errorcodes = "";
				this.errordata = "";
			}
		}

		/// <summary>
		/// Reduced batch entry with only identity, date, count and amount, filled by
		/// GetSettledBatchHistoryReply.
		/// </summary>
		public class SettledBatchRecord
		{
			public string id;

			public string batchdate;

			public string merchantid;

			public string batchnumber;

			public string recordcount;

			public string amount;

			public SettledBatchRecord()
			{
				this.Clear();
			}

			/// <summary>
			/// Empty strings for all six fields, the same convention as BatchRecord.
			/// </summary>
			public void Clear()
			{
				this.id = "";
				this.batchdate = "";
				this.merchantid = "";
				this.batchnumber = "";
				this.recordcount = "";
				this.amount = "";
			}
		}

		/// <summary>
		/// Transaction row used by the open-auth, open-batch and closed-batch reports. Only gateid
		/// and siteid are ints; amount, voided and all the other values stay as received text.
		/// </summary>
		public class BatchTransaction
		{
			public int gateid;

			public string transactiondate;

			public string transtype;

			public string processor;

			public int siteid;

			public string approved;

			public string cardtype;

			public string cardid;

			public string cardnumber;

			public string amount;

			public string authcode;

			public string cvv2reply;

			public string avsreply;

			public string trackindicator;

			public string requestingip;

			public string firstname;

			public string lastname;

			public string address;

			public string city;

			public string state;

			public string zip;

			public string country;

			public string phone;

			public string email;

			public string clerkname;

			public string clienttransref;

			public string batchno;

			public string voided;

			public string po;

			public string salestax;

			public string salestaxtype;

			public string tip;

			public string giftbalance;

			public string cashback;

			public string surcharge;

			public string conveniencefee;

			public string company;

			/// <summary>
			/// Clear runs here, so a record that is dropped mid-parse has never been partly null.
			/// </summary>
			public BatchTransaction()
			{
				this.Clear();
			}

			/// <summary>
			/// Ints reset to 0 and strings to empty. A zero gateid therefore means either "not
			/// parsed" or a real zero; the type cannot tell the two apart.
			/// </summary>
			public void Clear()
			{
				this.gateid = 0;
				this.transactiondate = "";
				this.transtype = "";
				this.processor = "";
				this.siteid = 0;
				this.approved = "";
				this.cardtype = "";
				this.cardid = "";
				this.cardnumber = "";
				this.amount = "";
				this.authcode = "";
				this.cvv2reply = "";
				this.avsreply = "";
				this.trackindicator = "";
				this.requestingip = "";
				this.firstname = "";
				this.lastname = "";
				this.address = "";
				this.city = "";
				this.state = "";
				this.zip = "";
				this.country = "";
				this.phone = "";
				this.email = "";
				this.clerkname = "";
				this.clienttransref = "";
				this.batchno = "";
				this.voided = "";
				this.po = "";
				this.salestax = "";
				this.salestaxtype = "";
				this.tip = "";
				this.giftbalance = "";
				this.cashback = "";
				this.surcharge = "";
				this.conveniencefee = "";
				this.company = "";
			}
		}

		/// <summary>
		/// Richer transaction shape used by search and detail replies. It adds card-present,
		/// processor, check and merchant-descriptor values, and exposes everything as
		/// auto-properties instead of public fields.
		/// </summary>
		public class Transaction
		{
			public int gateid
			{
				get;
				set;
			}

			public string transactiondate
			{
				get;
				set;
			}

			public string transtype
			{
				get;
				set;
			}

			public string processor
			{
				get;
				set;
			}

			public int siteid
			{
				get;
				set;
			}

			public string approved
			{
				get;
				set;
			}

			public string cardtype
			{
				get;
				set;
			}

			public string cardpresent
			{
				get;
				set;
			}

			public string proc_code
			{
				get;
				set;
			}

			public string cardid
			{
				get;
				set;
			}

			public string cardnumber
			{
				get;
				set;
			}

			public string amount
			{
				get;
				set;
			}

			public string authcode
			{
				get;
				set;
			}

			public string cvv2reply
			{
				get;
				set;
			}

			public string avsreply
			{
				get;
				set;
			}

			public string checkid
			{
				get;
				set;
			}

			public string checkno
			{
				get;
				set;
			}

			public string routeno
			{
				get;
				set;
			}

			public string accountnumber
			{
				get;
				set;
			}

			public string trackindicator
			{
				get;
				set;
			}

			public string voided
			{
				get;
				set;
			}

			public string requestingip
			{
				get;
				set;
			}

			public string remoteip
			{
				get;
				set;
			}

			public string firstname
			{
				get;
				set;
			}

			public string lastname
			{
				get;
				set;
			}

			public string address
			{
				get;
				set;
			}

			public string city
			{
				get;
				set;
			}

			public string state
			{
				get;
				set;
			}

			public string zip
			{
				get;
				set;
			}

			public string country
			{
				get;
				set;
			}

			public string phone
			{
				get;
				set;
			}

			public string email
			{
				get;
				set;
			}

			public string proc_response
			{
				get;
				set;
			}

			public string clerkname
			{
				get;
				set;
			}

			public string po
			{
				get;
				set;
			}

			public string salestax
			{
				get;
				set;
			}

			public string salestaxtype
			{
				get;
				set;
			}

			public string tip
			{
				get;
				set;
			}

			public string clienttransref
			{
				get;
				set;
			}

			public string giftbalance
			{
				get;
				set;
			}

			public string cashback
			{
				get;
				set;
			}

			public string surcharge
			{
				get;
				set;
			}

			public string conveniencefee
			{
				get;
				set;
			}

			public string checktype
			{
				get;
				set;
			}

			public string statecode
			{
				get;
				set;
			}

			public string company
			{
				get;
				set;
			}

			public string comment
			{
				get;
				set;
			}

			public string merchantdescriptor
			{
				get;
				set;
			}

			public string merchantdescriptorcity
			{
				get;
				set;
			}

			public string merchantdescriptorstate
			{
				get;
				set;
			}

			/// <summary>
			/// Defaults are assigned through the property setters in Clear, so a new Transaction
			/// has no null strings.
			/// </summary>
			public Transaction()
			{
				this.Clear();
			}

			/// <summary>
			/// Resets all properties. GetTransactionDetailsReply relies on this when it creates a
			/// fresh Transaction before parsing, so that fields not reached by the parse stay
			/// empty.
			/// </summary>
			public void Clear()
			{
				this.gateid = 0;
				this.transactiondate = "";
				this.transtype = "";
				this.processor = "";
				this.siteid = 0;
				this.approved = "";
				this.cardtype = "";
				this.cardpresent = "";
				this.proc_code = "";
				this.cardid = "";
				this.cardnumber = "";
				this.amount = "";
				this.authcode = "";
				this.cvv2reply = "";
				this.avsreply = "";
				this.checkid = "";
				this.checkno = "";
				this.routeno = "";
				this.accountnumber = "";
				this.trackindicator = "";
				this.voided = "";
				this.requestingip = "";
				this.remoteip = "";
				this.firstname = "";
				this.lastname = "";
				this.address = "";
				this.city = "";
				this.state = "";
				this.zip = "";
				this.country = "";
				this.phone = "";
				this.email = "";
				this.proc_response = "";
				this.clerkname = "";
				this.po = "";
				this.salestax = "";
				this.salestaxtype = "";
				this.tip = "";
				this.clienttransref = "";
				this.giftbalance = "";
				this.cashback = "";
				this.surcharge = "";
				this.conveniencefee = "";
				this.checktype = "";
				this.statecode = "";
				this.company = "";
				this.comment = "";
				this.merchantdescriptor = "";
				this.merchantdescriptorcity = "";
				this.merchantdescriptorstate = "";
			}
		}

		/// <summary>
		/// Parameters for the batch-history call: credentials, a site id and a date range given as
		/// text. The format of the dates is passed through exactly as the caller supplies it.
		/// </summary>
		public class GetBatchHistoryRequest
		{
			public string username;

			public string password;

			public int siteid;

			public string startdate;

			public string enddate;

			public GetBatchHistoryRequest()
			{
				this.Clear();
			}

			/// <summary>
			/// Clear runs first so every field has a value, and then each argument overwrites its
			/// field. A null argument therefore leaves that field null, not empty.
			/// </summary>
			public GetBatchHistoryRequest(string Username, string Password, int SiteId, string StartDate, string EndDate)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.siteid = SiteId;
				this.startdate = StartDate;
				this.enddate = EndDate;
			}

			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.siteid = 0;
				this.startdate = "";
				this.enddate = "";
			}

			/// <summary>
			/// Text values go through Utility.UrlEncode before being named, while siteid goes in as
			/// its ToString form without encoding. password and siteid use Utility.defaulted with
			/// "" and "0" as the extra argument, and the dates use Utility.required. The pieces
			/// after the first are each wrapped by Utility.and, and the joined string is handed to
			/// Utility.parameters.
			/// </summary>
			public string Serialize()
			{
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.defaulted("siteid", this.siteid.ToString(), "0")) + Utility.and(Utility.required("startdate", Utility.UrlEncode(this.startdate))) + Utility.and(Utility.required("enddate", Utility.UrlEncode(this.enddate))));
			}
		}

		/// <summary>
		/// Like GetBatchHistoryRequest, plus previousbatchid, which defaults to 0.
		/// </summary>
		public class GetSettledBatchHistoryRequest
		{
			public string username;

			public string password;

			public int siteid;

			public string startdate;

			public string enddate;

			public int previousbatchid;

			public GetSettledBatchHistoryRequest()
			{
				this.Clear();
			}

			/// <summary>
			/// Clear first, then all six arguments are assigned. previousbatchid is an int, so it
			/// can never be null.
			/// </summary>
			public GetSettledBatchHistoryRequest(string Username, string Password, int SiteId, string StartDate, string EndDate, int PreviousBatchID)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.siteid = SiteId;
				this.startdate = StartDate;
				this.enddate = EndDate;
				this.previousbatchid = PreviousBatchID;
			}

			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.siteid = 0;
				this.startdate = "";
				this.enddate = "";
				this.previousbatchid = 0;
			}

			public string Serialize()
			{
				// Same layout as the batch-history body, with previousbatchid appended last
				// through Utility.defaulted using "0" as the extra argument.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.defaulted("siteid", this.siteid.ToString(), "0")) + Utility.and(Utility.required("startdate", Utility.UrlEncode(this.startdate))) + Utility.and(Utility.required("enddate", Utility.UrlEncode(this.enddate))) + Utility.and(Utility.defaulted("previousbatchid", this.previousbatchid.ToString(), "0")));
			}
		}

		/// <summary>
		/// Same fields and body layout as GetBatchHistoryRequest, sent to the batch-summary path.
		/// </summary>
		public class GetBatchSummaryRequest
		{
			public string username;

			public string password;

			public int siteid;

			public string startdate;

			public string enddate;

			public GetBatchSummaryRequest()
			{
				this.Clear();
			}

			public GetBatchSummaryRequest(string Username, string Password, int SiteId, string StartDate, string EndDate)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.siteid = SiteId;
				this.startdate = StartDate;
				this.enddate = EndDate;
			}

			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.siteid = 0;
				this.startdate = "";
				this.enddate = "";
			}

			public string Serialize()
			{
				// The parameter order is username, password, siteid, startdate, enddate, matching
				// the other date-range requests.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.defaulted("siteid", this.siteid.ToString(), "0")) + Utility.and(Utility.required("startdate", Utility.UrlEncode(this.startdate))) + Utility.and(Utility.required("enddate", Utility.UrlEncode(this.enddate))));
			}
		}

		/// <summary>
		/// Daily-summary parameters. Four integer scope ids (metabankid, bankid, clientid, siteid)
		/// sit alongside the credentials and date range, and each defaults to 0.
		/// </summary>
		public class GetDailySummaryRequest
		{
			public string username;

			public string password;

			public int metabankid;

			public int bankid;

			public int clientid;

			public int siteid;

			public string startdate;

			public string enddate;

			public GetDailySummaryRequest()
			{
				this.Clear();
			}

			/// <summary>
			/// The argument order matches the field order: credentials, then the four ids, then the
			/// two dates.
			/// </summary>
			public GetDailySummaryRequest(string Username, string Password, int MetaBankId, int BankId, int ClientId, int SiteId, string StartDate, string EndDate)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.metabankid = MetaBankId;
				this.bankid = BankId;
				this.clientid = ClientId;
				this.siteid = SiteId;
				this.startdate = StartDate;
				this.enddate = EndDate;
			}

			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.metabankid = 0;
				this.bankid = 0;
				this.clientid = 0;
				this.siteid = 0;
				this.startdate = "";
				this.enddate = "";
			}

			public string Serialize()
			{
				// Each of the four ids is sent through Utility.defaulted with "0" as the extra
				// argument, in the order metabankid, bankid, clientid, siteid.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.defaulted("metabankid", this.metabankid.ToString(), "0")) + Utility.and(Utility.defaulted("bankid", this.bankid.ToString(), "0")) + Utility.and(Utility.defaulted("clientid", this.clientid.ToString(), "0")) + Utility.and(Utility.defaulted("siteid", this.siteid.ToString(), "0")) + Utility.and(Utility.required("startdate", Utility.UrlEncode(this.startdate))) + Utility.and(Utility.required("enddate", Utility.UrlEncode(this.enddate))));
			}
		}

		/// <summary>
		/// Looks up one transaction by gateid. Only credentials and that id are carried.
		/// </summary>
		public class GetTransactionDetailsRequest
		{
			public string username;

			public string password;

			public int gateid;

			public GetTransactionDetailsRequest()
			{
				this.Clear();
			}

			public GetTransactionDetailsRequest(string Username, string Password, int GateId)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.gateid = GateId;
			}

			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.gateid = 0;
			}

			public string Serialize()
			{
				// gateid goes through Utility.required rather than Utility.defaulted. An unset
				// gateid is still passed along as the text "0", and Utility.required decides how
				// to handle it.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.required("gateid", this.gateid.ToString())));
			}
		}

		/// <summary>
		/// Search filter set. Most members end up inside the searchxml parameter rather than as
		/// top-level form fields, as the comment on Serialize describes.
		/// </summary>
		public class SearchTransactionsRequest
		{
			public string username;

			public string password;

			public int clientid;

			public int siteid;

			public string startdate;

			public string enddate;

			public string firstname;

			public string lastname;

			public string city;

			public string state;

			public string zip;

			public string email;

			public string amount;

			public string clienttransref;

			public string transtype;

			public string cardnumber;

			public string cardid;

			public string cardpart;

			public string clerkname;

			public int gateid;

			public string reverseorder;

			public int maxrecords;

			public bool recordcountonly;

			public int recurid;

			public string paymenttype;

			public string approved;

			public string hide_voids;

			public string company;

			public string merchantdescriptor;

			/// <summary>
			/// Clear sets the defaults, including today's date for both ends of the range.
			/// </summary>
			public SearchTransactionsRequest()
			{
				this.Clear();
			}

			/// <summary>
			/// Unlike the other requests, Clear puts non-empty defaults in some fields: both dates
			/// become today, and reverseorder becomes "1".
			/// </summary>
			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.clientid = 0;
				this.siteid = 0;
				// In a .NET custom format string, "/" stands for the current culture's date
				// separator, so the text is month, day and two-digit year joined by that
				// separator. Since both ends default to today, an untouched request searches a
				// single day.
				this.startdate = System.DateTime.Today.ToString("MM/dd/yy");
				this.enddate = System.DateTime.Today.ToString("MM/dd/yy");
				this.firstname = "";
				this.lastname = "";
				this.city = "";
				this.state = "";
				this.zip = "";
				this.email = "";
				this.amount = "";
				this.clienttransref = "";
				this.transtype = "";
				this.cardnumber = "";
				this.cardid = "";
				this.cardpart = "";
				this.clerkname = "";
				this.gateid = 0;
				// A non-empty default, so the reverseorder element is always placed in searchxml
				// with "1" unless the caller changes it.
				this.reverseorder = "1";
				// Sent as the top-level maxrecords parameter. At its default of 0 it is sent as
				// the text "0".
				this.maxrecords = 0;
				// Serialized as the literal text "true" or "false" in the recordcountonly
				// parameter.
				this.recordcountonly = false;
				this.recurid = 0;
				this.paymenttype = "";
				this.approved = "";
				this.hide_voids = "";
				this.company = "";
				this.merchantdescriptor = "";
			}

			public string Serialize()
			{
				// Only username, password, dates, recordcountonly and maxrecords are top-level
				// parameters. Every other filter is wrapped in a <search> element passed as
				// searchxml. clientid goes through Utility.optionalxml, and the other elements
				// through Utility.xml with true as the flag. clerkname is sent under the element
				// name "server". Int filters are sent as their ToString() form, so an unset one
				// appears as "0". The text values, and searchxml as a whole, are URL-encoded.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.required("startdate", Utility.UrlEncode(this.startdate))) + Utility.and(Utility.required("enddate", Utility.UrlEncode(this.enddate))) + Utility.and(Utility.required("recordcountonly", this.recordcountonly ? "true" : "false")) + Utility.and(Utility.required("maxrecords", this.maxrecords.ToString())) + Utility.and(Utility.required("searchxml", Utility.UrlEncode("<search>" + Utility.optionalxml("clientid", this.clientid.ToString()) + Utility.xml("siteid", this.siteid.ToString(), true) + Utility.xml("firstname", this.firstname, true) + Utility.xml("lastname", this.lastname, true) + Utility.xml("city", this.city, true) + Utility.xml("state", this.state, true) + Utility.xml("zip", this.zip, true) + Utility.xml("amount", this.amount, true) + Utility.xml("clienttransref", this.clienttransref, true) + Utility.xml("transtype", this.transtype, true) + Utility.xml("cardnumber", this.cardnumber, true) + Utility.xml("cardid", this.cardid, true) + Utility.xml("cardpart", this.cardpart, true) + Utility.xml("server", this.clerkname, true) + Utility.xml("gateid", this.gateid.ToString(), true) + Utility.xml("reverseorder", this.reverseorder, true) + Utility.xml("recurid", this.recurid.ToString(), true) + Utility.xml("paymenttype", this.paymenttype, true) + Utility.xml("approved", this.approved, true) + Utility.xml("hide_voids", this.hide_voids, true) + Utility.xml("company", this.company, true) + Utility.xml("merchantdescriptor", this.merchantdescriptor, true) + "</search>"))));
			}
		}

		/// <summary>
		/// Open-auth parameters: credentials, site id and a date range.
		/// </summary>
		public class GetOpenAuthsRequest
		{
			public string username;

			public string password;

			public int siteid;

			public string startdate;

			public string enddate;

			public GetOpenAuthsRequest()
			{
				this.Clear();
			}

			public GetOpenAuthsRequest(string Username, string Password, int SiteId, string StartDate, string EndDate)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.siteid = SiteId;
				this.startdate = StartDate;
				this.enddate = EndDate;
			}

			/// <summary>
			/// Like SearchTransactionsRequest, Clear defaults both dates to today using the
			/// culture-dependent month/day/two-digit-year format.
			/// </summary>
			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.siteid = 0;
				this.startdate = System.DateTime.Today.ToString("MM/dd/yy");
				this.enddate = System.DateTime.Today.ToString("MM/dd/yy");
			}

			public string Serialize()
			{
				// Same body layout as the batch-history request: username, then password and
				// siteid through Utility.defaulted, then both dates through Utility.required.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.defaulted("siteid", this.siteid.ToString(), "0")) + Utility.and(Utility.required("startdate", Utility.UrlEncode(this.startdate))) + Utility.and(Utility.required("enddate", Utility.UrlEncode(this.enddate))));
			}
		}

		/// <summary>
		/// Identifies one closed batch by batchid within a site.
		/// </summary>
		public class GetClosedBatchTransactionsRequest
		{
			public string username;

			public string password;

			public int siteid;

			public int batchid;

			public GetClosedBatchTransactionsRequest()
			{
				this.Clear();
			}

			/// <summary>
			/// Clear first, then assign. Both ids are ints, so only the two credential strings can
			/// end up null.
			/// </summary>
			public GetClosedBatchTransactionsRequest(string Username, string Password, int SiteId, int BatchId)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.siteid = SiteId;
				this.batchid = BatchId;
			}

			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.siteid = 0;
				this.batchid = 0;
			}

			public string Serialize()
			{
				// siteid and batchid both go through Utility.defaulted with "0" as the extra
				// argument. Neither id uses Utility.required.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.defaulted("siteid", this.siteid.ToString(), "0")) + Utility.and(Utility.defaulted("batchid", this.batchid.ToString(), "0")));
			}
		}

		/// <summary>
		/// Open-batch parameters: credentials and a site id only.
		/// </summary>
		public class GetOpenBatchRequest
		{
			public string username;

			public string password;

			public int siteid;

			public GetOpenBatchRequest()
			{
				this.Clear();
			}

			public GetOpenBatchRequest(string Username, string Password, int SiteId)
			{
				this.Clear();
				this.username = Username;
				this.password = Password;
				this.siteid = SiteId;
			}

			public void Clear()
			{
				this.username = "";
				this.password = "";
				this.siteid = 0;
			}

			public string Serialize()
			{
				// Here siteid goes through Utility.required, whereas the date-range requests send
				// it through Utility.defaulted.
				return Utility.parameters(Utility.required("username", Utility.UrlEncode(this.username)) + Utility.and(Utility.defaulted("password", Utility.UrlEncode(this.password), "")) + Utility.and(Utility.required("siteid", this.siteid.ToString())));
			}
		}

		/// <summary>
		/// Reply to GetOpenAuths. Setting OpenBatchReport is what fills openauths, so the raw
		/// report text and the parsed list stay in step.
		/// </summary>
		public class GetOpenAuthsReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			/// <summary>
			/// Raw report text behind OpenBatchReport. Clear writes this field directly, which
			/// skips parsing.
			/// </summary>
			internal string _OpenBatchReport;

			/// <summary>
			/// Parsed open authorizations. The list is replaced, not appended to, each time
			/// OpenBatchReport is assigned.
			/// </summary>
			public List<Reports.BatchTransaction> openauths;

			public string senddata;

			public string recvdata;

			/// <summary>
			/// Public, so callers can also assign report text themselves and get openauths rebuilt
			/// from it.
			/// </summary>
			public string OpenBatchReport
			{
				get
				{
					return this._OpenBatchReport;
				}
				set
				{
					this._OpenBatchReport = value;
					// The list is reset before the emptiness check. Assigning null or "" therefore
					// leaves an empty list, never one left over from a previous assignment.
					this.openauths = new List<Reports.BatchTransaction>();
					if (!string.IsNullOrEmpty(value))
					{
						// Any exception while parsing is swallowed. openauths keeps the records
						// added before the failure, and the record being built is dropped.
						try
						{
							this.openauths = new List<Reports.BatchTransaction>();
							// The upper-case copy is searched for the closing tag without regard
							// to case. Offsets found in it are used to slice the original text,
							// which keeps its case for value extraction.
							string upperRest = (this._OpenBatchReport ?? "").ToUpper();
							string rest = this._OpenBatchReport ?? "";
							// One pass per closing tag. Text after the last closing tag is
							// ignored.
							while (upperRest.Contains("</BATCHTRANSACTION>"))
							{
								// Adding 19, the length of "</BATCHTRANSACTION>", makes the slice
								// end just after that tag. For example, with a first closing tag
								// at offset 200, record covers characters 0 to 218.
								string record = rest.Substring(0, upperRest.IndexOf("</BATCHTRANSACTION>") + 19);
								// The same length is removed from both strings so their offsets
								// stay aligned for the next IndexOf.
								upperRest = upperRest.Remove(0, record.Length);
								rest = rest.Remove(0, record.Length);
								Reports.BatchTransaction batchTransaction = new Reports.BatchTransaction();
								// gateid and siteid go through Utility.safe_str_to_int with 0 as
								// the second argument, unlike the closed and open batch replies,
								// which use Convert.ToInt32.
								batchTransaction.gateid = Utility.safe_str_to_int(Utility.XMLExtract(record, "gateid"), 0);
								batchTransaction.transactiondate = Utility.XMLExtract(record, "transactiondate");
								batchTransaction.transtype = Utility.XMLExtract(record, "transtype");
								batchTransaction.processor = Utility.XMLExtract(record, "processor");
								batchTransaction.siteid = Utility.safe_str_to_int(Utility.XMLExtract(record, "siteid"), 0);
								batchTransaction.batchno = Utility.XMLExtract(record, "batchno");
								batchTransaction.approved = Utility.XMLExtract(record, "approved");
								batchTransaction.cardtype = Utility.XMLExtract(record, "cardtype");
								batchTransaction.cardid = Utility.XMLExtract(record, "cardid");
								batchTransaction.cardnumber = Utility.XMLExtract(record, "cardnumber");
								batchTransaction.amount = Utility.XMLExtract(record, "amount");
								batchTransaction.authcode = Utility.XMLExtract(record, "authcode");
								batchTransaction.cvv2reply = Utility.XMLExtract(record, "cvv2reply");
								batchTransaction.avsreply = Utility.XMLExtract(record, "avsreply");
								batchTransaction.trackindicator = Utility.XMLExtract(record, "trackindicator");
								batchTransaction.voided = Utility.XMLExtract(record, "voided");
								batchTransaction.requestingip = Utility.XMLExtract(record, "requestingip");
								batchTransaction.firstname = Utility.XMLExtract(record, "firstname");
								batchTransaction.lastname = Utility.XMLExtract(record, "lastname");
								batchTransaction.address = Utility.XMLExtract(record, "address");
								batchTransaction.city = Utility.XMLExtract(record, "city");
								batchTransaction.state = Utility.XMLExtract(record, "state");
								batchTransaction.zip = Utility.XMLExtract(record, "zip");
								batchTransaction.country = Utility.XMLExtract(record, "country");
								batchTransaction.phone = Utility.XMLExtract(record, "phone");
								batchTransaction.email = Utility.XMLExtract(record, "email");
								// This report reads the clerk from an element named clerkname. The
								// open-batch reply reads it from Clerk.
								batchTransaction.clerkname = Utility.XMLExtract(record, "clerkname");
								batchTransaction.po = Utility.XMLExtract(record, "po");
								batchTransaction.salestax = Utility.XMLExtract(record, "salestax");
								batchTransaction.salestaxtype = Utility.XMLExtract(record, "salestaxtype");
								batchTransaction.tip = Utility.XMLExtract(record, "tip");
								batchTransaction.clienttransref = Utility.XMLExtract(record, "clienttransref");
								batchTransaction.giftbalance = Utility.XMLExtract(record, "giftbalance");
								batchTransaction.cashback = Utility.XMLExtract(record, "cashback");
								batchTransaction.surcharge = Utility.XMLExtract(record, "surcharge");
								batchTransaction.conveniencefee = Utility.XMLExtract(record, "conveniencefee");
								batchTransaction.company = Utility.XMLExtract(record, "company");
								this.openauths.Add(batchTransaction);
							}
						}
						catch
						{
						}
					}
				}
			}

			public GetOpenAuthsReply()
			{
				this.Clear();
			}

			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this._OpenBatchReport = "";
				this.openauths = new List<Reports.BatchTransaction>();
				this.senddata = "";
				this.recvdata = "";
			}

			/// <summary>
			/// The status fields come from the whole body, and the record list comes from the
			/// openauthreport element, which is assigned through the OpenBatchReport property.
			/// </summary>
			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				this.OpenBatchReport = Utility.XMLExtract(xml, "openauthreport");
			}
		}

		/// <summary>
		/// Reply to SearchTransactions. Assigning Transactions either records a server-side count
		/// or parses the full transaction list, depending on what the text holds.
		/// </summary>
		public class SearchTransactionsReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			/// <summary>
			/// Raw transactions text. Clear sets it directly, so clearing never runs the parse.
			/// </summary>
			internal string _Transactions;

			public List<Reports.Transaction> transactions;

			public string senddata;

			public string recvdata;

			/// <summary>
			/// String count. When the list is parsed it ends up as the number of parsed
			/// transactions; otherwise it is whatever the response text carried.
			/// </summary>
			public string recordcount
			{
				get;
				set;
			}

			public string Transactions
			{
				get
				{
					return this._Transactions;
				}
				set
				{
					this._Transactions = value;
					// The list is rebuilt on every assignment, so re-assigning the same text does
					// not duplicate entries.
					this.transactions = new List<Reports.Transaction>();
					if (!string.IsNullOrEmpty(value))
					{
						try
						{
							// A recordcount inside the transactions text overwrites the value
							// DeSerialize read from the whole body.
							this.recordcount = Utility.XMLExtract(this._Transactions, "recordcount");
							// Parsing runs only when no count was found. For example, text
							// carrying a recordcount of 42 leaves transactions empty and
							// recordcount "42".
							if (string.IsNullOrWhiteSpace(this.recordcount))
							{
								// Same case-insensitive slicing as the batch parsers: search the
								// upper-case copy and slice the original.
								string upperRest = (this._Transactions ?? "").ToUpper();
								string rest = this._Transactions ?? "";
								while (upperRest.Contains("</TRANSACTION>"))
								{
									// Adding 14, the length of "</TRANSACTION>", makes each slice
									// end right after its closing tag.
									string record = rest.Substring(0, upperRest.IndexOf("</TRANSACTION>") + 14);
									upperRest = upperRest.Remove(0, record.Length);
									rest = rest.Remove(0, record.Length);
									Reports.Transaction transaction = new Reports.Transaction();
									// gateid and siteid are read through Utility.XMLExtractI, the
									// int-returning extractor, rather than XMLExtract followed by
									// a conversion.
									transaction.gateid = Utility.XMLExtractI(record, "gateid");
									transaction.transactiondate = Utility.XMLExtract(record, "transactiondate");
									transaction.transtype = Utility.XMLExtract(record, "transtype");
									transaction.processor = Utility.XMLExtract(record, "processor");
									transaction.siteid = Utility.XMLExtractI(record, "siteid");
									transaction.approved = Utility.XMLExtract(record, "approved");
									transaction.cardtype = Utility.XMLExtract(record, "cardtype");
									transaction.cardpresent = Utility.XMLExtract(record, "cardpresent");
									transaction.proc_code = Utility.XMLExtract(record, "proc_code");
									transaction.cardid = Utility.XMLExtract(record, "cardid");
									transaction.cardnumber = Utility.XMLExtract(record, "cardnumber");
									transaction.amount = Utility.XMLExtract(record, "amount");
									transaction.authcode = Utility.XMLExtract(record, "authcode");
									transaction.cvv2reply = Utility.XMLExtract(record, "cvv2reply");
									transaction.avsreply = Utility.XMLExtract(record, "avsreply");
									transaction.checkid = Utility.XMLExtract(record, "checkid");
									transaction.checkno = Utility.XMLExtract(record, "checkno");
									transaction.routeno = Utility.XMLExtract(record, "routeno");
									transaction.accountnumber = Utility.XMLExtract(record, "accountnumber");
									transaction.trackindicator = Utility.XMLExtract(record, "trackindicator");
									transaction.voided = Utility.XMLExtract(record, "voided");
									transaction.requestingip = Utility.XMLExtract(record, "requestingip");
									transaction.remoteip = Utility.XMLExtract(record, "remoteip");
									transaction.firstname = Utility.XMLExtract(record, "firstname");
									transaction.lastname = Utility.XMLExtract(record, "lastname");
									transaction.address = Utility.XMLExtract(record, "address");
									transaction.city = Utility.XMLExtract(record, "city");
									transaction.state = Utility.XMLExtract(record, "state");
									transaction.zip = Utility.XMLExtract(record, "zip");
									transaction.country = Utility.XMLExtract(record, "country");
									transaction.phone = Utility.XMLExtract(record, "phone");
									transaction.email = Utility.XMLExtract(record, "email");
									transaction.proc_response = Utility.XMLExtract(record, "proc_response");
									transaction.clerkname = Utility.XMLExtract(record, "clerkname");
									transaction.po = Utility.XMLExtract(record, "po");
									transaction.salestax = Utility.XMLExtract(record, "salestax");
									transaction.salestaxtype = Utility.XMLExtract(record, "salestaxtype");
									transaction.tip = Utility.XMLExtract(record, "tip");
									transaction.clienttransref = Utility.XMLExtract(record, "clienttransref");
									transaction.giftbalance = Utility.XMLExtract(record, "giftbalance");
									transaction.cashback = Utility.XMLExtract(record, "cashback");
									transaction.surcharge = Utility.XMLExtract(record, "surcharge");
									transaction.conveniencefee = Utility.XMLExtract(record, "conveniencefee");
									transaction.checktype = Utility.XMLExtract(record, "checktype");
									transaction.statecode = Utility.XMLExtract(record, "statecode");
									transaction.company = Utility.XMLExtract(record, "company");
									transaction.comment = Utility.XMLExtract(record, "comment");
									transaction.merchantdescriptor = Utility.XMLExtract(record, "merchantdescriptor");
									transaction.merchantdescriptorcity = Utility.XMLExtract(record, "merchantdescriptorcity");
									transaction.merchantdescriptorstate = Utility.XMLExtract(record, "merchantdescriptorstate");
									this.transactions.Add(transaction);
								}
								// Example: three closing tags give three transactions and
								// recordcount "3". If an exception interrupts the loop, this line
								// is skipped and recordcount stays blank.
								this.recordcount = this.transactions.Count.ToString();
							}
						}
						catch
						{
						}
					}
				}
			}

			public SearchTransactionsReply()
			{
				this.Clear();
			}

			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this._Transactions = "";
				this.transactions = new List<Reports.Transaction>();
				this.senddata = "";
				this.recvdata = "";
				this.recordcount = "";
			}

			/// <summary>
			/// recordcount is read here from the whole body, and the Transactions setter may then
			/// replace it.
			/// </summary>
			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				this.recordcount = Utility.XMLExtract(xml, "recordcount");
				// The element is looked up as "Transactions" with a capital T, unlike the
				// lower-case status elements above.
				this.Transactions = Utility.XMLExtract(xml, "Transactions");
			}
		}

		/// <summary>
		/// Reply to GetTransactionDetails. It holds exactly one Transaction, rebuilt each time the
		/// Transaction text property is set.
		/// </summary>
		public class GetTransactionDetailsReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			/// <summary>
			/// Raw transaction XML behind the Transaction property. It is set directly by Clear
			/// without parsing.
			/// </summary>
			internal string _Transaction;

			public Reports.Transaction transaction;

			public string senddata;

			public string recvdata;

			/// <summary>
			/// The string property and the transaction field share a name apart from case. The
			/// property holds the text; the field holds the parsed object.
			/// </summary>
			public string Transaction
			{
				get
				{
					return this._Transaction;
				}
				set
				{
					this._Transaction = value;
					// A fresh Transaction is created before parsing, so values from an earlier
					// assignment never linger.
					this.transaction = new Reports.Transaction();
					if (!string.IsNullOrEmpty(value))
					{
						try
						{
							// No record splitting happens here; each value is extracted from the
							// whole text. If several transactions were present, the result depends
							// on which match Utility.XMLExtract picks.
							this.transaction.gateid = Utility.XMLExtractI(this._Transaction, "gateid");
							this.transaction.transactiondate = Utility.XMLExtract(this._Transaction, "transactiondate");
							this.transaction.transtype = Utility.XMLExtract(this._Transaction, "transtype");
							this.transaction.processor = Utility.XMLExtract(this._Transaction, "processor");
							this.transaction.siteid = Utility.XMLExtractI(this._Transaction, "siteid");
							this.transaction.approved = Utility.XMLExtract(this._Transaction, "approved");
							this.transaction.cardtype = Utility.XMLExtract(this._Transaction, "cardtype");
							this.transaction.cardpresent = Utility.XMLExtract(this._Transaction, "cardpresent");
							this.transaction.proc_code = Utility.XMLExtract(this._Transaction, "proc_code");
							this.transaction.cardid = Utility.XMLExtract(this._Transaction, "cardid");
							this.transaction.cardnumber = Utility.XMLExtract(this._Transaction, "cardnumber");
							this.transaction.amount = Utility.XMLExtract(this._Transaction, "amount");
							this.transaction.authcode = Utility.XMLExtract(this._Transaction, "authcode");
							this.transaction.cvv2reply = Utility.XMLExtract(this._Transaction, "cvv2reply");
							this.transaction.avsreply = Utility.XMLExtract(this._Transaction, "avsreply");
							this.transaction.checkid = Utility.XMLExtract(this._Transaction, "checkid");
							this.transaction.checkno = Utility.XMLExtract(this._Transaction, "checkno");
							this.transaction.routeno = Utility.XMLExtract(this._Transaction, "routeno");
							this.transaction.accountnumber = Utility.XMLExtract(this._Transaction, "accountnumber");
							this.transaction.trackindicator = Utility.XMLExtract(this._Transaction, "trackindicator");
							this.transaction.voided = Utility.XMLExtract(this._Transaction, "voided");
							this.transaction.requestingip = Utility.XMLExtract(this._Transaction, "requestingip");
							this.transaction.remoteip = Utility.XMLExtract(this._Transaction, "remoteip");
							this.transaction.firstname = Utility.XMLExtract(this._Transaction, "firstname");
							this.transaction.lastname = Utility.XMLExtract(this._Transaction, "lastname");
							this.transaction.address = Utility.XMLExtract(this._Transaction, "address");
							this.transaction.city = Utility.XMLExtract(this._Transaction, "city");
							this.transaction.state = Utility.XMLExtract(this._Transaction, "state");
							this.transaction.zip = Utility.XMLExtract(this._Transaction, "zip");
							this.transaction.country = Utility.XMLExtract(this._Transaction, "country");
							this.transaction.phone = Utility.XMLExtract(this._Transaction, "phone");
							this.transaction.email = Utility.XMLExtract(this._Transaction, "email");
							this.transaction.proc_response = Utility.XMLExtract(this._Transaction, "proc_response");
							this.transaction.clerkname = Utility.XMLExtract(this._Transaction, "clerkname");
							this.transaction.po = Utility.XMLExtract(this._Transaction, "po");
							this.transaction.salestax = Utility.XMLExtract(this._Transaction, "salestax");
							this.transaction.salestaxtype = Utility.XMLExtract(this._Transaction, "salestaxtype");
							this.transaction.tip = Utility.XMLExtract(this._Transaction, "tip");
							this.transaction.clienttransref = Utility.XMLExtract(this._Transaction, "clienttransref");
							this.transaction.giftbalance = Utility.XMLExtract(this._Transaction, "giftbalance");
							this.transaction.cashback = Utility.XMLExtract(this._Transaction, "cashback");
							this.transaction.surcharge = Utility.XMLExtract(this._Transaction, "surcharge");
							this.transaction.conveniencefee = Utility.XMLExtract(this._Transaction, "conveniencefee");
							this.transaction.checktype = Utility.XMLExtract(this._Transaction, "checktype");
							this.transaction.statecode = Utility.XMLExtract(this._Transaction, "statecode");
							this.transaction.company = Utility.XMLExtract(this._Transaction, "company");
							this.transaction.comment = Utility.XMLExtract(this._Transaction, "comment");
							this.transaction.merchantdescriptor = Utility.XMLExtract(this._Transaction, "merchantdescriptor");
							this.transaction.merchantdescriptorcity = Utility.XMLExtract(this._Transaction, "merchantdescriptorcity");
							this.transaction.merchantdescriptorstate = Utility.XMLExtract(this._Transaction, "merchantdescriptorstate");
						}
						catch
						{
						}
					}
				}
			}

			public GetTransactionDetailsReply()
			{
				this.Clear();
			}

			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this._Transaction = "";
				this.transaction = new Reports.Transaction();
				this.senddata = "";
				this.recvdata = "";
			}

			/// <summary>
			/// Status fields come first, then the Transaction element is handed to the parsing
			/// setter.
			/// </summary>
			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				this.Transaction = Utility.XMLExtract(xml, "Transaction");
			}
		}

		/// <summary>
		/// Flat daily totals. Every value is kept as text, and none is parsed into a number.
		/// </summary>
		public class GetDailySummaryReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			public string totaltransactions;

			public string salesamount;

			public string creditamount;

			public string netamount;

			public string netvisa;

			public string netmastercard;

			public string netamex;

			public string netdiscover;

			public string netdiners;

			public string netjcb;

			public string netpindebit;

			public string netpaperchecks;

			public string netelectronicchecks;

			public string netgiftcards;

			public string senddata;

			public string recvdata;

			public GetDailySummaryReply()
			{
				this.Clear();
			}

			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this.totaltransactions = "";
				this.salesamount = "";
				this.creditamount = "";
				this.netamount = "";
				this.netvisa = "";
				this.netmastercard = "";
				this.netamex = "";
				this.netdiscover = "";
				this.netdiners = "";
				this.netjcb = "";
				this.netpindebit = "";
				this.netpaperchecks = "";
				this.netelectronicchecks = "";
				this.netgiftcards = "";
				this.senddata = "";
				this.recvdata = "";
			}

			/// <summary>
			/// Each total is extracted independently, so a missing element only affects its own
			/// field.
			/// </summary>
			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				this.totaltransactions = Utility.XMLExtract(xml, "totaltransactions");
				this.salesamount = Utility.XMLExtract(xml, "salesamount");
				this.creditamount = Utility.XMLExtract(xml, "creditamount");
				this.netamount = Utility.XMLExtract(xml, "netamount");
				this.netvisa = Utility.XMLExtract(xml, "netvisa");
				this.netmastercard = Utility.XMLExtract(xml, "netmastercard");
				this.netamex = Utility.XMLExtract(xml, "netamex");
				this.netdiscover = Utility.XMLExtract(xml, "netdiscover");
				this.netdiners = Utility.XMLExtract(xml, "netdiners");
				this.netjcb = Utility.XMLExtract(xml, "netjcb");
				this.netpindebit = Utility.XMLExtract(xml, "netpindebit");
				this.netpaperchecks = Utility.XMLExtract(xml, "netpaperchecks");
				this.netelectronicchecks = Utility.XMLExtract(xml, "netelectronicchecks");
				this.netgiftcards = Utility.XMLExtract(xml, "netgiftcards");
			}
		}

		/// <summary>
		/// Batch summary reply. batches keeps raw element text and is not split into records.
		/// </summary>
		public class GetBatchSummaryReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			public string batches;

			public string recordcount;

			public string amount;

			public string senddata;

			public string recvdata;

			public GetBatchSummaryReply()
			{
				this.Clear();
			}

			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this.batches = "";
				this.recordcount = "";
				this.amount = "";
				this.senddata = "";
				this.recvdata = "";
			}

			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				// Stored verbatim. Unlike the history replies, nothing parses this into
				// BatchRecord objects.
				this.batches = Utility.XMLExtract(xml, "batches");
				this.recordcount = Utility.XMLExtract(xml, "recordcount");
				this.amount = Utility.XMLExtract(xml, "amount");
			}
		}

		/// <summary>
		/// Reply to GetBatchHistory. Assigning the internal Batches property rebuilds the public
		/// batches list.
		/// </summary>
		public class GetBatchHistoryReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			public List<Reports.BatchRecord> batches;

			public string senddata;

			public string recvdata;

			internal string _Batches;

			/// <summary>
			/// Internal, so only DeSerialize in this assembly feeds it. Callers read the parsed
			/// list instead.
			/// </summary>
			internal string Batches
			{
				get
				{
					return this._Batches;
				}
				set
				{
					this._Batches = value;
					// Reset first, so an empty or missing Batches element yields an empty list.
					this.batches = new List<Reports.BatchRecord>();
					if (!string.IsNullOrEmpty(value))
					{
						try
						{
							string upperRest = (this._Batches ?? "").ToUpper();
							string rest = this._Batches ?? "";
							// One pass per closing BatchRecord tag, found without regard to case.
							while (upperRest.Contains("</BATCHRECORD>"))
							{
								// Adding 14, the length of "</BATCHRECORD>", ends the slice right
								// after the closing tag.
								string record = rest.Substring(0, upperRest.IndexOf("</BATCHRECORD>") + 14);
								upperRest = upperRest.Remove(0, record.Length);
								rest = rest.Remove(0, record.Length);
								Reports.BatchRecord batchRecord = new Reports.BatchRecord();
								// Field elements here use capitalised names such as ID and
								// BatchDate, unlike the lower-case names in the transaction
								// reports.
								batchRecord.id = Utility.XMLExtract(record, "ID");
								batchRecord.batchdate = Utility.XMLExtract(record, "BatchDate");
								batchRecord.merchantid = Utility.XMLExtract(record, "MerchantID");
								batchRecord.batchnumber = Utility.XMLExtract(record, "BatchNumber");
								batchRecord.recordcount = Utility.XMLExtract(record, "RecordCount");
								batchRecord.amount = Utility.XMLExtract(record, "Amount");
								batchRecord.responsecode = Utility.XMLExtract(record, "ResponseCode");
								batchRecord.responsetext = Utility.XMLExtract(record, "ResponseText");
								batchRecord.errorcodes = Utility.XMLExtract(record, "ErrorCodes");
								batchRecord.errordata = Utility.XMLExtract(record, "ErrorData");
								this.batches.Add(batchRecord);
							}
						}
						catch
						{
						}
					}
				}
			}

			public GetBatchHistoryReply()
			{
				this.Clear();
			}

			/// <summary>
			/// _Batches is reset directly rather than through Batches, so Clear never triggers
			/// parsing.
			/// </summary>
			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this.batches = new List<Reports.BatchRecord>();
				this.senddata = "";
				this.recvdata = "";
				this._Batches = "";
			}

			/// <summary>
			/// The batch list comes from the Batches element; the status fields come from the whole
			/// body.
			/// </summary>
			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				this.Batches = Utility.XMLExtract(xml, "Batches");
			}
		}

		/// <summary>
		/// Reply to GetSettledBatchHistory. The internal SettledBatches setter rebuilds
		/// settledbatches.
		/// </summary>
		public class GetSettledBatchHistoryReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			public List<Reports.SettledBatchRecord> settledbatches;

			public string senddata;

			public string recvdata;

			internal string _SettledBatches;

			internal string SettledBatches
			{
				get
				{
					return this._SettledBatches;
				}
				set
				{
					this._SettledBatches = value;
					// Reset before the emptiness check, so null or empty text leaves an empty
					// list.
					this.settledbatches = new List<Reports.SettledBatchRecord>();
					if (!string.IsNullOrEmpty(value))
					{
						try
						{
							string upperRest = (this._SettledBatches ?? "").ToUpper();
							string rest = this._SettledBatches ?? "";
							// While the upper-case copy contains the closing settled-record tag,
							// each pass slices a leading piece of the original at an offset taken
							// from that tag's position. It then removes the same number of
							// characters from both strings and builds one record from the piece.
							while (upperRest.Contains("</SETTLEDBATCHRECORD>"))
							{
								string record = rest.Substring(0, upperRest.IndexOf("</SETTLEDBATCHRECORD>") + 14);
								upperRest = upperRest.Remove(0, record.Length);
								rest = rest.Remove(0, record.Length);
								Reports.SettledBatchRecord settledBatchRecord = new Reports.SettledBatchRecord();
								// Six values only, read from capitalised element names as in the
								// batch-history parser.
								settledBatchRecord.id = Utility.XMLExtract(record, "ID");
								settledBatchRecord.batchdate = Utility.XMLExtract(record, "BatchDate");
								settledBatchRecord.merchantid = Utility.XMLExtract(record, "MerchantID");
								settledBatchRecord.batchnumber = Utility.XMLExtract(record, "BatchNumber");
								settledBatchRecord.recordcount = Utility.XMLExtract(record, "RecordCount");
								settledBatchRecord.amount = Utility.XMLExtract(record, "Amount");
								this.settledbatches.Add(settledBatchRecord);
							}
						}
						catch
						{
						}
					}
				}
			}

			public GetSettledBatchHistoryReply()
			{
				this.Clear();
			}

			/// <summary>
			/// Status, list and raw text are all reset, and the raw text is set directly without
			/// invoking the parser.
			/// </summary>
			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this.settledbatches = new List<Reports.SettledBatchRecord>();
				this.senddata = "";
				this.recvdata = "";
				this._SettledBatches = "";
			}

			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				// The element read here is SettledBatches.
				this.SettledBatches = Utility.XMLExtract(xml, "SettledBatches");
			}
		}

		/// <summary>
		/// Reply to GetClosedBatchTransactions. The public Batches setter rebuilds the batches list
		/// of BatchTransaction rows.
		/// </summary>
		public class GetClosedBatchTransactionsReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			internal string _Batches;

			public List<Reports.BatchTransaction> batches;

			public string senddata;

			public string recvdata;

			public string Batches
			{
				get
				{
					return this._Batches;
				}
				set
				{
					this._Batches = value;
					// Reset before parsing, so the list always reflects only the latest
					// assignment.
					this.batches = new List<Reports.BatchTransaction>();
					if (!string.IsNullOrEmpty(value))
					{
						try
						{
							string upperRest = (this._Batches ?? "").ToUpper();
							string rest = this._Batches ?? "";
							// While the upper-case copy contains the closing BatchTransaction tag,
							// each pass slices a leading piece of the original at an offset taken
							// from that tag's position and trims both strings by the slice length.
							while (upperRest.Contains("</BATCHTRANSACTION>"))
							{
								string record = rest.Substring(0, upperRest.IndexOf("</BATCHTRANSACTION>") + 14);
								upperRest = upperRest.Remove(0, record.Length);
								rest = rest.Remove(0, record.Length);
								Reports.BatchTransaction batchTransaction = new Reports.BatchTransaction();
								// Convert.ToInt32(string) returns 0 for null and throws
								// FormatException for an empty or non-numeric string. A throw
								// lands in the empty catch, which ends parsing and keeps only the
								// earlier records.
								batchTransaction.gateid = System.Convert.ToInt32(Utility.XMLExtract(record, "gateid"));
								batchTransaction.transactiondate = Utility.XMLExtract(record, "transactiondate");
								batchTransaction.transtype = Utility.XMLExtract(record, "transtype");
								batchTransaction.processor = Utility.XMLExtract(record, "processor");
								batchTransaction.siteid = System.Convert.ToInt32(Utility.XMLExtract(record, "siteid"));
								batchTransaction.batchno = Utility.XMLExtract(record, "batchno");
								batchTransaction.approved = Utility.XMLExtract(record, "approved");
								batchTransaction.cardtype = Utility.XMLExtract(record, "cardtype");
								batchTransaction.cardid = Utility.XMLExtract(record, "cardid");
								batchTransaction.cardnumber = Utility.XMLExtract(record, "cardnumber");
								batchTransaction.amount = Utility.XMLExtract(record, "amount");
								batchTransaction.authcode = Utility.XMLExtract(record, "authcode");
								batchTransaction.cvv2reply = Utility.XMLExtract(record, "cvv2reply");
								batchTransaction.avsreply = Utility.XMLExtract(record, "avsreply");
								batchTransaction.trackindicator = Utility.XMLExtract(record, "trackindicator");
								batchTransaction.voided = Utility.XMLExtract(record, "voided");
								batchTransaction.requestingip = Utility.XMLExtract(record, "requestingip");
								batchTransaction.firstname = Utility.XMLExtract(record, "firstname");
								batchTransaction.lastname = Utility.XMLExtract(record, "lastname");
								batchTransaction.address = Utility.XMLExtract(record, "address");
								batchTransaction.city = Utility.XMLExtract(record, "city");
								batchTransaction.state = Utility.XMLExtract(record, "state");
								batchTransaction.zip = Utility.XMLExtract(record, "zip");
								batchTransaction.country = Utility.XMLExtract(record, "country");
								batchTransaction.phone = Utility.XMLExtract(record, "phone");
								batchTransaction.email = Utility.XMLExtract(record, "email");
								batchTransaction.clerkname = Utility.XMLExtract(record, "clerkname");
								batchTransaction.po = Utility.XMLExtract(record, "po");
								batchTransaction.salestax = Utility.XMLExtract(record, "salestax");
								batchTransaction.salestaxtype = Utility.XMLExtract(record, "salestaxtype");
								batchTransaction.tip = Utility.XMLExtract(record, "tip");
								batchTransaction.clienttransref = Utility.XMLExtract(record, "clienttransref");
								batchTransaction.giftbalance = Utility.XMLExtract(record, "giftbalance");
								batchTransaction.cashback = Utility.XMLExtract(record, "cashback");
								batchTransaction.surcharge = Utility.XMLExtract(record, "surcharge");
								batchTransaction.conveniencefee = Utility.XMLExtract(record, "conveniencefee");
								batchTransaction.company = Utility.XMLExtract(record, "company");
								this.batches.Add(batchTransaction);
							}
						}
						catch
						{
						}
					}
				}
			}

			public GetClosedBatchTransactionsReply()
			{
				this.Clear();
			}

			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this._Batches = "";
				this.batches = new List<Reports.BatchTransaction>();
				this.senddata = "";
				this.recvdata = "";
			}

			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				// Reads the closebatchreport element and assigns it through Batches to trigger
				// parsing.
				this.Batches = Utility.XMLExtract(xml, "closebatchreport");
			}
		}

		/// <summary>
		/// Reply to GetOpenBatch. Assigning OpenBatchReport rebuilds openbatchs.
		/// </summary>
		public class GetOpenBatchReply
		{
			public string response;

			public string responsecode;

			public string description;

			public string responseurl;

			internal string _OpenBatchReport;

			public List<Reports.BatchTransaction> openbatchs;

			public string senddata;

			public string recvdata;

			public string OpenBatchReport
			{
				get
				{
					return this._OpenBatchReport;
				}
				set
				{
					this._OpenBatchReport = value;
					// Reset before the emptiness check, the same contract as the other report
					// setters.
					this.openbatchs = new List<Reports.BatchTransaction>();
					if (!string.IsNullOrEmpty(value))
					{
						try
						{
							string upperRest = (this._OpenBatchReport ?? "").ToUpper();
							string rest = this._OpenBatchReport ?? "";
							while (upperRest.Contains("</BATCHTRANSACTION>"))
							{
								// Adding 19, the length of "</BATCHTRANSACTION>", ends each slice
								// right after its closing tag, as in GetOpenAuthsReply.
								string record = rest.Substring(0, upperRest.IndexOf("</BATCHTRANSACTION>") + 19);
								upperRest = upperRest.Remove(0, record.Length);
								rest = rest.Remove(0, record.Length);
								Reports.BatchTransaction batchTransaction = new Reports.BatchTransaction();
								// Convert.ToInt32 is used here, so a gateid or siteid that is not
								// an integer stops the loop through the catch.
								batchTransaction.gateid = System.Convert.ToInt32(Utility.XMLExtract(record, "gateid"));
								batchTransaction.transactiondate = Utility.XMLExtract(record, "transactiondate");
								batchTransaction.transtype = Utility.XMLExtract(record, "transtype");
								batchTransaction.processor = Utility.XMLExtract(record, "processor");
								batchTransaction.siteid = System.Convert.ToInt32(Utility.XMLExtract(record, "siteid"));
								batchTransaction.batchno = Utility.XMLExtract(record, "batchno");
								batchTransaction.approved = Utility.XMLExtract(record, "approved");
								batchTransaction.cardtype = Utility.XMLExtract(record, "cardtype");
								batchTransaction.cardid = Utility.XMLExtract(record, "cardid");
								batchTransaction.cardnumber = Utility.XMLExtract(record, "cardnumber");
								batchTransaction.amount = Utility.XMLExtract(record, "amount");
								batchTransaction.authcode = Utility.XMLExtract(record, "authcode");
								batchTransaction.cvv2reply = Utility.XMLExtract(record, "cvv2reply");
								batchTransaction.avsreply = Utility.XMLExtract(record, "avsreply");
								batchTransaction.trackindicator = Utility.XMLExtract(record, "trackindicator");
								batchTransaction.voided = Utility.XMLExtract(record, "voided");
								batchTransaction.requestingip = Utility.XMLExtract(record, "requestingip");
								batchTransaction.firstname = Utility.XMLExtract(record, "firstname");
								batchTransaction.lastname = Utility.XMLExtract(record, "lastname");
								batchTransaction.address = Utility.XMLExtract(record, "address");
								batchTransaction.city = Utility.XMLExtract(record, "city");
								batchTransaction.state = Utility.XMLExtract(record, "state");
								batchTransaction.zip = Utility.XMLExtract(record, "zip");
								batchTransaction.country = Utility.XMLExtract(record, "country");
								batchTransaction.phone = Utility.XMLExtract(record, "phone");
								batchTransaction.email = Utility.XMLExtract(record, "email");
								// The clerk comes from an element named Clerk here, while the
								// other BatchTransaction parsers read clerkname.
								batchTransaction.clerkname = Utility.XMLExtract(record, "Clerk");
								batchTransaction.po = Utility.XMLExtract(record, "po");
								batchTransaction.salestax = Utility.XMLExtract(record, "salestax");
								batchTransaction.salestaxtype = Utility.XMLExtract(record, "salestaxtype");
								batchTransaction.tip = Utility.XMLExtract(record, "tip");
								batchTransaction.clienttransref = Utility.XMLExtract(record, "clienttransref");
								batchTransaction.giftbalance = Utility.XMLExtract(record, "giftbalance");
								batchTransaction.cashback = Utility.XMLExtract(record, "cashback");
								batchTransaction.surcharge = Utility.XMLExtract(record, "surcharge");
								batchTransaction.conveniencefee = Utility.XMLExtract(record, "conveniencefee");
								batchTransaction.company = Utility.XMLExtract(record, "company");
								this.openbatchs.Add(batchTransaction);
							}
						}
						catch
						{
						}
					}
				}
			}

			public GetOpenBatchReply()
			{
				this.Clear();
			}

			/// <summary>
			/// Clear sets _OpenBatchReport directly, so it empties the list without parsing.
			/// </summary>
			public void Clear()
			{
				this.response = "";
				this.responsecode = "";
				this.description = "";
				this.responseurl = "";
				this._OpenBatchReport = "";
				this.openbatchs = new List<Reports.BatchTransaction>();
				this.senddata = "";
				this.recvdata = "";
			}

			internal void DeSerialize(string xml)
			{
				this.response = Utility.XMLExtract(xml, "response");
				this.responsecode = Utility.XMLExtract(xml, "responsecode");
				this.description = Utility.XMLExtract(xml, "description");
				this.responseurl = Utility.XMLExtract(xml, "responseurl");
				// Reads the openbatchreport element and assigns it through OpenBatchReport to fill
				// openbatchs.
				this.OpenBatchReport = Utility.XMLExtract(xml, "openbatchreport");
			}
		}
	}
}
