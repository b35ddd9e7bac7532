/*
 * Sends card authorizations, EMV chip authorizations, reversals, completion tags, signature
 * uploads and surcharge lookups to a payment gateway through Transact and Images objects, and
 * turns each reply into a list of named string pairs for the terminal. Each authorization and the
 * reversal is split into a Request method and a Result method. The Request method is shaped to run
 * as a task body that takes an object[] state with the TransactionState first. The Result method
 * is shaped as its continuation: it reads that same array back from AsyncState and takes a
 * callback array of two delegates. The TransactionState is shared by all of these: Request methods
 * overwrite its GatewayRequest and GatewayReply, Result methods set approved amounts and
 * dispositions, and the reversal and signature upload read the gate id and credentials that an
 * earlier authorization left there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using TaldeTo;
using TaldeTo.Devices;
using IngenicoCommands;

namespace IngenicoHALInterface
{
	/// <summary>
	/// Holds only static methods and no fields, so all per-transaction data travels in the state
	/// arrays and the TransactionState.
	/// </summary>
	class Posting
	{
		/// <summary>
		/// Fills the TransactionState's stored GatewayRequest, sends it synchronously, and returns
		/// the reply as named pairs. State must be object[] { TransactionState, payment data list
		/// }. A payment-data key that First() cannot find throws, which faults the task, and
		/// PostAuthorizationResult then reports that fault.
		/// </summary>
		internal static object PostAuthorizationRequest(object state)
		{
			TransactionState transactionState = (TransactionState)((object[])state)[0];
			List<KeyValuePair<string, string>> paymentData = (List<KeyValuePair<string, string>>)((object[])state)[1];
			List<KeyValuePair<string, string>> responseData = new List<KeyValuePair<string, string>>();

			Transact t = new Transact();
			// A new Transact is configured for each call from the transaction's debug flag, URLs
			// and proxy settings, and every gateway call in this class does the same.
			t.debug = transactionState.IsDebug;
			t.transURL = transactionState.TransURL;
			t.statsURL = transactionState.StatsURL;
			t.UsePreconfigProxy = transactionState.UsePreconfiguredWebProxy;
			t.Proxy = transactionState.WebProxy;

			// This is the request object already stored on the TransactionState, so fields set
			// earlier are kept, and the changes below mutate that shared instance.
			Transact.ProcessTransactionRequest gatewayRequest = transactionState.GatewayRequest;

			// IsEMV is read with .Value, so it must be set before this runs, or an
			// InvalidOperationException faults the task.
			if (transactionState.IsEMV.Value)
			{
				// The chip path sends Amount alone, with no cashback, formatted with the invariant
				// culture so that 12.5 becomes "12.50" on any machine locale.
				gatewayRequest.amount = transactionState.Amount.ToString("F2", CultureInfo.InvariantCulture);
				// Each 'D' in EquivalentTrackData becomes '=' and every 'F' is removed, then the
				// result is wrapped: "1234D5678F" becomes ";1234=5678?".
				gatewayRequest.trackdata = ";" + transactionState.EquivalentTrackData.Replace('D', '=').Replace("F", "") + "?";
				gatewayRequest.transtype = "CREDIT";
			}
			else
			{
				// The amount sent includes cashback, and cashback is also sent on its own: Amount
				// 20 and Cashback 10 give amount "30.00" and cashback "10.00".
				gatewayRequest.amount = (transactionState.Amount + transactionState.Cashback).ToString("0.00", CultureInfo.InvariantCulture);
				gatewayRequest.cashback = transactionState.Cashback.ToString("F2", CultureInfo.InvariantCulture);
				// With encryption on, the MagSwipeInfo value is passed through unchanged and the
				// data-source parsing below is skipped.
				if (transactionState.IsEncriptionOn)
				{
					gatewayRequest.encryption_type = "TDES";
					gatewayRequest.trackdata = paymentData.Where(x => x.Key.Equals("AuthorizationREQMagSwipeInfo")).First().Value;
				}
				else
				{
					string AuthorizationREQAccountDataSource = paymentData.Where(x => x.Key.Equals("AuthorizationREQAccountDataSource")).First().Value;
					// Swipe info is split on character 0x1C. The branches below index field 0 and
					// sometimes field 1, so a value with fewer fields throws
					// IndexOutOfRangeException.
					string[] AuthorizationREQMagSwipeInfo = paymentData.Where(x => x.Key.Equals("AuthorizationREQMagSwipeInfo")).First().Value.Split(new char[] { (char)0x1c });
					// The data-source letter, compared without regard to case, picks how the card
					// data is built. A letter other than H, D, B, R or T leaves trackdata and the
					// card fields as the stored request had them.
					if (AuthorizationREQAccountDataSource.Equals("H", StringComparison.InvariantCultureIgnoreCase))
					{
						gatewayRequest.trackdata = "%" + AuthorizationREQMagSwipeInfo[0] + "?";
					}
					else if (AuthorizationREQAccountDataSource.Equals("D", StringComparison.InvariantCultureIgnoreCase))
					{
						// Source D appends to whatever trackdata the stored request already held,
						// rather than replacing it.
						gatewayRequest.trackdata += ";" + AuthorizationREQMagSwipeInfo[0] + "?";
					}
					else if (AuthorizationREQAccountDataSource.Equals("B", StringComparison.InvariantCultureIgnoreCase))
					{
						if (!String.IsNullOrEmpty(AuthorizationREQMagSwipeInfo[0]))
						{
							gatewayRequest.trackdata = "%" + AuthorizationREQMagSwipeInfo[0] + "?";
						}
						if (!String.IsNullOrEmpty(AuthorizationREQMagSwipeInfo[1]))
						{
							if (!String.IsNullOrEmpty(AuthorizationREQMagSwipeInfo[0]))
							{
								// Field 1 is cut just before the first occurrence of field 0's
								// text and then appended: field 0 "ABC" and field 1 "XYZABC" add
								// ";XYZ?". If field 0's text does not occur in field 1, IndexOf
								// returns -1 and Substring throws.
								gatewayRequest.trackdata += ";" + AuthorizationREQMagSwipeInfo[1].Substring(0, AuthorizationREQMagSwipeInfo[1].IndexOf(AuthorizationREQMagSwipeInfo[0])) + "?";
							}
							else
							{
								// With field 0 empty, field 1 alone becomes the whole trackdata.
								gatewayRequest.trackdata = ";" + AuthorizationREQMagSwipeInfo[1] + "?";
							}
						}
					}
					else if (AuthorizationREQAccountDataSource.Equals("R", StringComparison.InvariantCultureIgnoreCase))
					{
						// Source R splits field 1 on 0x3D into a card number, an expiry and an
						// optional third part, which is used as cvv2.
						String[] AccountNumberAndExpirationDate = AuthorizationREQMagSwipeInfo[1].Split(new char[] { (char)0x3d });
						gatewayRequest.cardnumber = AccountNumberAndExpirationDate[0];
						// The first two expiry characters become the year and the next two the
						// month: "2512" gives expyear "25" and expmonth "12". An expiry shorter
						// than four characters throws.
						gatewayRequest.expyear = AccountNumberAndExpirationDate[1].Substring(0, 2);
						gatewayRequest.expmonth = AccountNumberAndExpirationDate[1].Substring(2, 2);
						if (AccountNumberAndExpirationDate.Length > 2)
						{
							gatewayRequest.cvv2 = AccountNumberAndExpirationDate[2];
						}
					}
					else if (AuthorizationREQAccountDataSource.Equals("T", StringComparison.InvariantCultureIgnoreCase))
					{
						// Source T reads the same layout from field 0, but here the third part is
						// required, and indexing [2] throws without it.
						String[] AccountNumberAndExpDateAndCVV = AuthorizationREQMagSwipeInfo[0].Split(new char[] { (char)0x3d });
						gatewayRequest.cardnumber = AccountNumberAndExpDateAndCVV[0];
						gatewayRequest.expyear = AccountNumberAndExpDateAndCVV[1].Substring(0, 2);
						gatewayRequest.expmonth = AccountNumberAndExpDateAndCVV[1].Substring(2, 2);
						gatewayRequest.cvv2 = AccountNumberAndExpDateAndCVV[2];
					}
				}
				// The four PIN keys must exist on every non-chip path. The KSN is the plain
				// concatenation of key set identifier, device id and counter, in that order.
				gatewayRequest.pinblock = paymentData.Where(x => x.Key.Equals("AuthorizationREQPINEncriptedBlock")).First().Value;
				gatewayRequest.ksn = (paymentData.Where(x => x.Key.Equals("AuthorizationREQPINKeySetIdentifier")).First().Value +
					paymentData.Where(x => x.Key.Equals("AuthorizationREQPINDeviceId")).First().Value +
					paymentData.Where(x => x.Key.Equals("AuthorizationREQPINEncriptionCounter")).First().Value);
			}

			// Payment type C adds "ebt" from the configuration, D adds "ebt" with "FS", H sets
			// cardtype "GC", and any other type adds nothing.
			switch (transactionState.PaymentType)
			{
				case "C":
					// transactionState.GatewayRequest is the same object as gatewayRequest, so
					// this entry lands on the request being sent.
					transactionState.GatewayRequest.industry_specifics.Add("ebt", transactionState.Configuration.cfg_EBT);
					break;
				case "D":
					transactionState.GatewayRequest.industry_specifics.Add("ebt", "FS");
					break;
				case "H":
					gatewayRequest.cardtype = "GC";
					break;
			}

			// TransactionState.GatewayRequest keeps pointing at the sent request. The reversal,
			// the signature upload and GetSurcharge later read credentials and device fields from
			// it.
			transactionState.GatewayRequest = gatewayRequest;

			Transact.ProcessTransactionReply gatewayReply = t.ProcessTransaction(gatewayRequest, 90);
			// The reply is stored so that the reversal and the signature upload can read its gate
			// id later.
			transactionState.GatewayReply = gatewayReply;
			// PostAuthorizationResult looks these keys up by name ("Response",
			// "ResponseDescription", "ApprovedAmt"), so renaming a key breaks that lookup.
			responseData.Add(new KeyValuePair<string, string>("Response", gatewayReply.response));
			responseData.Add(new KeyValuePair<string, string>("ResponseCode", gatewayReply.responsecode));
			responseData.Add(new KeyValuePair<string, string>("ResponseDescription", gatewayReply.description));
			responseData.Add(new KeyValuePair<string, string>("ResponseURL", gatewayReply.responseurl));
			responseData.Add(new KeyValuePair<string, string>("Approved", gatewayReply.approved));
			responseData.Add(new KeyValuePair<string, string>("AuthCode", gatewayReply.authcode));
			responseData.Add(new KeyValuePair<string, string>("CVV2Reply", gatewayReply.cvv2reply));
			responseData.Add(new KeyValuePair<string, string>("AVSReply", gatewayReply.avsreply));
			responseData.Add(new KeyValuePair<string, string>("GateId", gatewayReply.gateid));
			responseData.Add(new KeyValuePair<string, string>("BankId", gatewayReply.bankid));
			responseData.Add(new KeyValuePair<string, string>("CorporateCardIndicator", gatewayReply.corporatecardindicator));
			responseData.Add(new KeyValuePair<string, string>("InvoiceNo", gatewayReply.invoiceno));
			responseData.Add(new KeyValuePair<string, string>("FirstName", gatewayReply.firstname));
			responseData.Add(new KeyValuePair<string, string>("LastName", gatewayReply.lastname));
			responseData.Add(new KeyValuePair<string, string>("CardType", gatewayReply.cardtype));
			responseData.Add(new KeyValuePair<string, string>("Last4", gatewayReply.last4));
			responseData.Add(new KeyValuePair<string, string>("ExpMonth", gatewayReply.expmonth));
			responseData.Add(new KeyValuePair<string, string>("ExpYear", gatewayReply.expyear));
			responseData.Add(new KeyValuePair<string, string>("ProcessorToken", gatewayReply.processor_token));
			responseData.Add(new KeyValuePair<string, string>("ApprovedHSAAmt", gatewayReply.approvedhsaamt));
			// For type H with a positive Amount and a blank approvedamt, the requested Amount is
			// reported as approved. For example, Amount 25 gives "25.00", which
			// PostAuthorizationResult then parses as the approved amount.
			if (transactionState.PaymentType.Equals("H") && transactionState.Amount > 0.00M && String.IsNullOrWhiteSpace(gatewayReply.approvedamt))
			{
				responseData.Add(new KeyValuePair<string, string>("ApprovedAmt", transactionState.Amount.ToString("F2", CultureInfo.InvariantCulture)));
			}
			else
			{
				responseData.Add(new KeyValuePair<string, string>("ApprovedAmt", gatewayReply.approvedamt));
			}
			responseData.Add(new KeyValuePair<string, string>("Bal", gatewayReply.bal));
			responseData.Add(new KeyValuePair<string, string>("ReturnCheckServiceCharge", gatewayReply.returncheckservicecharge));
			responseData.Add(new KeyValuePair<string, string>("RecvData", gatewayReply.recvdata));
			responseData.Add(new KeyValuePair<string, string>("SendData", gatewayReply.senddata));

			return responseData;
		}

		/// <summary>
		/// Continuation of PostAuthorizationRequest. The callback is object[] { per-command
		/// invoker, final handler }, and t.AsyncState is the request's state array. It sends the
		/// raw reply to the terminal first, then derives the approved amount, partial flag,
		/// approved cashback and disposition, and it calls callbackFinal on both the fault path and
		/// the normal path.
		/// </summary>
		internal static void PostAuthorizationResult(Task<object> t, object callback)
		{
			TransactionState transactionState = null;
			List<KeyValuePair<string, string>> status = null;
			List<KeyValuePair<string, string>> paymentData = null;

			Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> callbackInvoke = (Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>)((object[])callback)[0];
			Action<TransactionState, List<KeyValuePair<string, string>>, List<KeyValuePair<string, string>>> callbackFinal = (Action<TransactionState, List<KeyValuePair<string, string>>, List<KeyValuePair<string, string>>>)((object[])callback)[1];

			// t.Result would rethrow on a faulted task, so the fault is turned into a report
			// instead.
			if (t.IsFaulted)
			{
				AggregateException flat = t.Exception;
				// The predicate returns true for every exception, so each one counts as handled
				// and Handle itself does not throw.
				flat.Handle((x) =>
				{
					return true;
				});

				StringBuilder exceptionSB = new StringBuilder();
				// Each flattened exception is written with its whole InnerException chain as type
				// name, message and stack trace, and the entries are separated by 20 dashes.
				foreach (var exception in flat.Flatten().InnerExceptions)
				{
					Exception current = exception;
					do
					{
						exceptionSB.AppendLine();
						exceptionSB.AppendFormat("{0}\r\n{1}\r\n{2}", current.GetType().Name, current.Message, current.StackTrace);
						exceptionSB.AppendLine();
						current = current.InnerException;
					}
					while (current != null);
					exceptionSB.Append('-', 20);
					exceptionSB.AppendLine();
				}
				exceptionSB.AppendLine();
				transactionState = (TransactionState)((object[])t.AsyncState)[0];
				// A fault sets the disposition to DoCardEntry. The status value is state index 1,
				// the payment data list the request was given.
				transactionState.DispositionOnline = Disposition.DoCardEntry;
				status = (List<KeyValuePair<string, string>>)((object[])t.AsyncState)[1];
				// Create a generic reply to inform Terminal there was an exception thrown
				var result = new List<KeyValuePair<string, string>>();
				result.Add(new KeyValuePair<string, string>("Exception", exceptionSB.ToString()));
				callbackInvoke(CommandId.AuthorizationError, result, null, false);
				// The final handler gets the exception list as its third argument, in place of
				// reply data.
				callbackFinal(transactionState, status, result);
				return;
			}

			transactionState = (TransactionState)((object[])t.AsyncState)[0];
			status = (List<KeyValuePair<string, string>>)((object[])t.AsyncState)[1];
			paymentData = (List<KeyValuePair<string, string>>)t.Result;

			// The terminal receives the reply pairs before the amounts and disposition below are
			// set.
			callbackInvoke(CommandId.AuthorizationResult, paymentData, null, false);

			// A blank ApprovedAmt counts as 0.00, and it is parsed with the invariant culture,
			// matching how the request formats amounts.
			if (String.IsNullOrWhiteSpace(paymentData.Where(x => x.Key.Equals("ApprovedAmt")).First().Value))
			{
				transactionState.ApprovedAmount = 0.00M;
			}
			else
			{
				// Parsing uses the invariant culture, as the request side does when formatting.
				transactionState.ApprovedAmount = decimal.Parse(paymentData.Where(x => x.Key.Equals("ApprovedAmt")).First().Value, CultureInfo.InvariantCulture);
			}
			// A partial approval is a positive amount below Amount + Cashback, and the approved
			// cashback is the excess over Amount. With Amount 20 and Cashback 10, an approval of
			// 25 gives cashback 5, and an approval of 15 gives cashback 0. A zero or full approval
			// copies the requested Cashback.
			if (transactionState.ApprovedAmount > 0.00M && transactionState.ApprovedAmount < transactionState.Amount + transactionState.Cashback)
			{
				transactionState.IsPartial = true;
				if (transactionState.ApprovedAmount > transactionState.Amount)
				{
					transactionState.ApprovedCashback = (transactionState.ApprovedAmount - transactionState.Amount);
				}
				else
				{
					transactionState.ApprovedCashback = 0.00M;
				}
			}
			else
			{
				transactionState.ApprovedCashback = transactionState.Cashback;
			}

			// Only "Success", in any case, is approved, and the text shows the amount, for example
			// "Approved $25.00".
			if (paymentData.Where(x => x.Key.Equals("Response")).First().Value.Equals("Success", StringComparison.InvariantCultureIgnoreCase))
			{
				transactionState.DispositionOnline = Disposition.Approved;
				transactionState.DispositionText = "Approved $" + transactionState.ApprovedAmount.ToString("F2", CultureInfo.InvariantCulture);
			}
			else
			{
				transactionState.DispositionText = "Declined";
				String responseDescription = paymentData.Where(x => x.Key.Equals("ResponseDescription")).First().Value.ToUpper();
				// The upper-cased description is checked in order: timeout or connection wording
				// gives UnableToConnect, then "CALL" gives VoiceReferral, and anything else gives
				// Declined.
				if (responseDescription.Contains("TIMEOUT") || responseDescription.Contains("TIMEDOUT") || responseDescription.Contains("TIMED OUT") || responseDescription.Contains("UNABLE TO CONNECT") || responseDescription.Contains("COMMUNICATION"))
				{
					transactionState.DispositionOnline = Disposition.UnableToConnect;
				}
				else if (responseDescription.Contains("CALL"))
				{
					transactionState.DispositionOnline = Disposition.VoiceReferral;
					transactionState.DispositionText += " - Voice Referral";
				}
				else
				{
					transactionState.DispositionOnline = Disposition.Declined;
				}
			}

			callbackFinal(transactionState, status, paymentData);
		}

		/// <summary>
		/// Chip authorization. State must be object[] { TransactionState, payment data, tag list }.
		/// The amount comes from the tags or the transaction, and the stored EMV tag strings are
		/// appended.
		/// </summary>
		internal static object PostEMVAuthorizationRequest(object state)
		{
			TransactionState transactionState = (TransactionState)((object[])state)[0];
			List<KeyValuePair<string, string>> paymentData = (List<KeyValuePair<string, string>>)((object[])state)[1];
			List<Tag> tags = (List<Tag>)((object[])state)[2];
			List<KeyValuePair<string, string>> responseData = new List<KeyValuePair<string, string>>();

			Transact t = new Transact();
			t.debug = transactionState.IsDebug;
			t.transURL = transactionState.TransURL;
			t.statsURL = transactionState.StatsURL;
			t.UsePreconfigProxy = transactionState.UsePreconfiguredWebProxy;
			t.Proxy = transactionState.WebProxy;

			Transact.ProcessTransactionRequest gatewayRequest = transactionState.GatewayRequest;

			// Tag 1005 picks the amount source: "00" uses tag 9F02, "01" uses Amount, and any
			// other value leaves the stored amount. A missing tag 1005 throws.
			String encryptionFlag = tags.Where(x => x.TagId.Equals("1005")).First().Value;
			if (encryptionFlag.Equals("00"))
			{
				String amount = tags.Where(x => x.TagId.Equals("9F02")).First().Value;
				// A point is inserted before the last two digits: "000000001250" becomes
				// "0000000012.50". A value shorter than two characters throws.
				gatewayRequest.amount = amount.Insert(amount.Length - 2, ".");
			}
			else if (encryptionFlag.Equals("01"))
			{
				gatewayRequest.amount = transactionState.Amount.ToString("F2", CultureInfo.InvariantCulture);
			}

			// The sent tags are EMVTags followed by Tag5F20 and Tag5F24, and a null string adds
			// nothing when concatenated.
			gatewayRequest.emvtags = paymentData.Where(x => x.Key.Equals("EMVTags")).First().Value + transactionState.Tag5F20 + transactionState.Tag5F24;

			transactionState.GatewayRequest = gatewayRequest;

			Transact.ProcessTransactionReply gatewayReply = t.ProcessTransaction(gatewayRequest, 90);
			transactionState.GatewayReply = gatewayReply;
			responseData.Add(new KeyValuePair<string, string>("Response", gatewayReply.response));
			responseData.Add(new KeyValuePair<string, string>("ResponseCode", gatewayReply.responsecode));
			responseData.Add(new KeyValuePair<string, string>("ResponseDescription", gatewayReply.description));
			responseData.Add(new KeyValuePair<string, string>("ResponseURL", gatewayReply.responseurl));
			responseData.Add(new KeyValuePair<string, string>("Approved", gatewayReply.approved));
			responseData.Add(new KeyValuePair<string, string>("AuthCode", gatewayReply.authcode));
			responseData.Add(new KeyValuePair<string, string>("CVV2Reply", gatewayReply.cvv2reply));
			responseData.Add(new KeyValuePair<string, string>("AVSReply", gatewayReply.avsreply));
			responseData.Add(new KeyValuePair<string, string>("GateId", gatewayReply.gateid));
			responseData.Add(new KeyValuePair<string, string>("BankId", gatewayReply.bankid));
			responseData.Add(new KeyValuePair<string, string>("CorporateCardIndicator", gatewayReply.corporatecardindicator));
			responseData.Add(new KeyValuePair<string, string>("InvoiceNo", gatewayReply.invoiceno));
			responseData.Add(new KeyValuePair<string, string>("FirstName", gatewayReply.firstname));
			responseData.Add(new KeyValuePair<string, string>("LastName", gatewayReply.lastname));
			responseData.Add(new KeyValuePair<string, string>("CardType", gatewayReply.cardtype));
			responseData.Add(new KeyValuePair<string, string>("Last4", gatewayReply.last4));
			responseData.Add(new KeyValuePair<string, string>("ExpMonth", gatewayReply.expmonth));
			responseData.Add(new KeyValuePair<string, string>("ExpYear", gatewayReply.expyear));
			responseData.Add(new KeyValuePair<string, string>("ProcessorToken", gatewayReply.processor_token));
			// This list includes EMVReplyTags, which PostEMVAuthorizationResult may rewrite, and
			// ApprovedAmt is passed on exactly as the gateway sent it.
			responseData.Add(new KeyValuePair<string, string>("EMVReplyTags", gatewayReply.emvreplytags));
			responseData.Add(new KeyValuePair<string, string>("ApprovedHSAAmt", gatewayReply.approvedhsaamt));
			responseData.Add(new KeyValuePair<string, string>("ApprovedAmt", gatewayReply.approvedamt));
			responseData.Add(new KeyValuePair<string, string>("Bal", gatewayReply.bal));
			responseData.Add(new KeyValuePair<string, string>("ReturnCheckServiceCharge", gatewayReply.returncheckservicecharge));
			responseData.Add(new KeyValuePair<string, string>("RecvData", gatewayReply.recvdata));
			responseData.Add(new KeyValuePair<string, string>("SendData", gatewayReply.senddata));

			return responseData;
		}

		/// <summary>
		/// Continuation of PostEMVAuthorizationRequest, with the same callback layout.
		/// ApprovedAmount changes only on success, DispositionText is not set, and PIN-related
		/// declines count toward BadPINCount.
		/// </summary>
		internal static void PostEMVAuthorizationResult(Task<object> t, object callback)
		{
			TransactionState transactionState = null;
			List<KeyValuePair<string, string>> status = null;
			List<Tag> tags = null;
			List<KeyValuePair<string, string>> paymentData = null;

			Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> callbackInvoke = (Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>)((object[])callback)[0];
			Action<TransactionState, List<KeyValuePair<string, string>>, List<KeyValuePair<string, string>>> callbackFinal = (Action<TransactionState, List<KeyValuePair<string, string>>, List<KeyValuePair<string, string>>>)((object[])callback)[1];


			if (t.IsFaulted)
			{
				AggregateException flat = t.Exception;
				flat.Handle((x) =>
				{
					return true;
				});

				StringBuilder exceptionSB = new StringBuilder();
				foreach (var exception in flat.Flatten().InnerExceptions)
				{
					Exception current = exception;
					do
					{
						exceptionSB.AppendLine();
						exceptionSB.AppendFormat("{0}\r\n{1}\r\n{2}", current.GetType().Name, current.Message, current.StackTrace);
						exceptionSB.AppendLine();
						current = current.InnerException;
					}
					while (current != null);
					exceptionSB.Append('-', 20);
					exceptionSB.AppendLine();
				}
				exceptionSB.AppendLine();
				transactionState = (TransactionState)((object[])t.AsyncState)[0];
				status = (List<KeyValuePair<string, string>>)((object[])t.AsyncState)[1];
				paymentData = new List<KeyValuePair<string, string>>();
				paymentData.Add(new KeyValuePair<string, string>("Exception", exceptionSB.ToString()));
				callbackInvoke(CommandId.AuthorizationError, paymentData, null, false);	// Create a generic reply to inform Terminal there was an exception thrown
				// The disposition is set after the error report here, but the final handler still
				// sees DoCardEntry.
				transactionState.DispositionOnline = Disposition.DoCardEntry;
				callbackFinal(transactionState, status, paymentData);
				return;
			}

			transactionState = (TransactionState)((object[])t.AsyncState)[0];
			status = (List<KeyValuePair<string, string>>)((object[])t.AsyncState)[1];
			paymentData = (List<KeyValuePair<string, string>>)t.Result;
			
			callbackInvoke(CommandId.EMVAuthorizationResult, paymentData, tags, false);

			if (paymentData.Where(x => x.Key.Equals("Response")).First().Value.Equals("Success", StringComparison.InvariantCultureIgnoreCase))
			{
				// There is no blank check here, and decimal.Parse throws FormatException on an
				// empty value.
				transactionState.ApprovedAmount = decimal.Parse(paymentData.Where(x => x.Key.Equals("ApprovedAmt")).First().Value, CultureInfo.InvariantCulture);
				// Same partial-approval rule and numbers as in PostAuthorizationResult.
				if (transactionState.ApprovedAmount > 0.00M && transactionState.ApprovedAmount < transactionState.Amount + transactionState.Cashback)
				{
					transactionState.IsPartial = true;
					if (transactionState.ApprovedAmount > transactionState.Amount)
					{
						transactionState.ApprovedCashback = (transactionState.ApprovedAmount - transactionState.Amount);
					}
					else
					{
						transactionState.ApprovedCashback = 0.00M;
					}
				}
				else
				{
					transactionState.ApprovedCashback = transactionState.Cashback;
				}

				transactionState.DispositionOnline = Disposition.Approved;
			}
			else
			{
				String responseDescription = paymentData.Where(x => x.Key.Equals("ResponseDescription")).First().Value.ToUpper();
				// The checks run in order: connection wording, then "CALL", then "PIN" (where
				// "EXCEED" gives PINTryExceeded), then everything else. A description containing
				// both "CALL" and "PIN" is therefore a voice referral.
				if (responseDescription.Contains("TIMEOUT") || responseDescription.Contains("TIMEDOUT") || responseDescription.Contains("TIMED OUT") || responseDescription.Contains("UNABLE TO CONNECT") || responseDescription.Contains("COMMUNICATION"))
				{
					transactionState.DispositionOnline = Disposition.UnableToConnect;
				}
				else if (responseDescription.Contains("CALL"))
				{
					transactionState.DispositionOnline = Disposition.VoiceReferral;
				}
				else if (responseDescription.Contains("PIN"))
				{
					if (responseDescription.Contains("EXCEED"))
					{
						transactionState.DispositionOnline = Disposition.PINTryExceeded;
					}
					else
					{
						transactionState.DispositionOnline = Disposition.BadPIN;
						// The count is incremented before the comparison, so the attempt that
						// brings BadPINCount to MAX_BAD_PIN_COUNT becomes Declined instead of
						// BadPIN.
						if (++transactionState.BadPINCount >= TransactionState.MAX_BAD_PIN_COUNT)
						{
							transactionState.DispositionOnline = Disposition.Declined;
						}
					}
				}
				else
				{
					transactionState.DispositionOnline = Disposition.Declined;
					// For a generic decline, the reply tags are parsed through Commands.GetTagList
					// and tag 8A is compared with "55". A missing tag 8A makes First() throw.
					if (Commands.GetTagList(transactionState.DispositionOnline, paymentData).Where(x => x.TagId.Equals("8A")).First().Value.Equals("55"))
					{
						// A match also counts as a bad PIN. Below the limit it becomes BadPIN; at
						// the limit the decline stands and the literal 8A sequence in EMVReplyTags
						// is swapped for the other literal.
						if (++transactionState.BadPINCount < TransactionState.MAX_BAD_PIN_COUNT)
						{
							transactionState.DispositionOnline = Disposition.BadPIN;
						}
						else
						{
							// A KeyValuePair cannot be changed, so the entry at that index is
							// replaced. If the key is missing, FindIndex returns -1 and the
							// indexing throws.
							var tagIndex = paymentData.FindIndex(x => x.Key.Equals("EMVReplyTags"));
							String newTags = paymentData[tagIndex].Value.Replace("8A023535", "8A023035");
							paymentData[tagIndex] = new KeyValuePair<string, string>("EMVReplyTags", newTags);
						}
					}
				}
			}

			// The terminal was sent this list before any EMVReplyTags rewrite above.
			callbackFinal(transactionState, status, paymentData);
		}

		/// <summary>
		/// Builds a new VOID request instead of reusing the stored one, then sends it. State index
		/// 0 is the TransactionState, whose GatewayReply must already be set because its gateid is
		/// read.
		/// </summary>
		internal static object ReverseEMVAuthorizationRequest(object state)
		{
			TransactionState transactionState = (TransactionState)((object[])state)[0];
			List<KeyValuePair<string, string>> responseData = new List<KeyValuePair<string, string>>();

			Transact t = new Transact();
			t.debug = transactionState.IsDebug;
			t.transURL = transactionState.TransURL;
			t.statsURL = transactionState.StatsURL;
			t.UsePreconfigProxy = transactionState.UsePreconfiguredWebProxy;
			t.Proxy = transactionState.WebProxy;

			Transact.ProcessTransactionRequest gatewayRequest = new Transact.ProcessTransactionRequest();
			gatewayRequest.transtype = "VOID";
			// emvmode is "TimeoutReversal" when a chip authorization request was received and EMV
			// error code "ARRT" was recorded. It is "OfflineChip" when the request was received
			// and the online disposition was Approved. Otherwise it is left unset.
			if (transactionState.ReceivedEMVAuthorizationRequest && transactionState.EMVError && transactionState.EMVErrorCode.Equals("ARRT"))
			{
				gatewayRequest.emvmode = "TimeoutReversal";
			}
			else if (transactionState.ReceivedEMVAuthorizationRequest && transactionState.DispositionOnline == Disposition.Approved)
			{
				gatewayRequest.emvmode = "OfflineChip";
			}

			gatewayRequest.devicemake = transactionState.GatewayRequest.devicemake;
			gatewayRequest.devicemodel = transactionState.GatewayRequest.devicemodel;
			gatewayRequest.deviceserialno = transactionState.GatewayRequest.deviceserialno;
			// Without a gate id, the void carries tags 9F02 and 57, plus FF21 when present. With
			// one, the gate id is parsed as int, where a non-numeric value throws and faults the
			// task, and tags 9F02, 95, 9F10 and 9F26 are appended in that order, skipping nulls.
			if (String.IsNullOrWhiteSpace(transactionState.GatewayReply.gateid))
			{
				gatewayRequest.emvtags = transactionState.Tag9F02 + "" + transactionState.Tag57;
				if (transactionState.TagFF21 != null)
				{
					gatewayRequest.emvtags += transactionState.TagFF21;
				}
			}
			else
			{
				gatewayRequest.gateid = int.Parse(transactionState.GatewayReply.gateid);
				if (transactionState.Tag9F02 != null)
				{
					gatewayRequest.emvtags += transactionState.Tag9F02;
				}
				if (transactionState.Tag95 != null)
				{
					gatewayRequest.emvtags += transactionState.Tag95;
				}
				if (transactionState.Tag9F10 != null)
				{
					gatewayRequest.emvtags += transactionState.Tag9F10;
				}
				if (transactionState.Tag9F26 != null)
				{
					gatewayRequest.emvtags += transactionState.Tag9F26;
				}
			}
			// The amount voided is ApprovedAmount when it is positive, else Amount, so a 15
			// partial approval on a 20 request voids "15.00".
			if (transactionState.ApprovedAmount > 0.00M)
			{
				gatewayRequest.amount = transactionState.ApprovedAmount.ToString("F2", CultureInfo.InvariantCulture);
			}
			else
			{
				gatewayRequest.amount = transactionState.Amount.ToString("F2", CultureInfo.InvariantCulture);
			}
			// These fields must be copied before the assignment below replaces the stored request
			// with this VOID request.
			gatewayRequest.username = transactionState.GatewayRequest.username;
			gatewayRequest.password = transactionState.GatewayRequest.password;
			gatewayRequest.clientid = transactionState.GatewayRequest.clientid;
			gatewayRequest.siteid = transactionState.GatewayRequest.siteid;
			gatewayRequest.priceid = transactionState.GatewayRequest.priceid;
			gatewayRequest.product = transactionState.GatewayRequest.product;
			gatewayRequest.version = transactionState.GatewayRequest.version;
			gatewayRequest.key = transactionState.GatewayRequest.key;
			gatewayRequest.clerkname = transactionState.GatewayRequest.clerkname;
			gatewayRequest.deviceid = transactionState.GatewayRequest.deviceid;

			transactionState.GatewayRequest = gatewayRequest;

			Transact.ProcessTransactionReply gatewayReply = t.ProcessTransaction(gatewayRequest, 90);
			// From here on, the TransactionState holds the VOID request and reply instead of the
			// authorization's.
			transactionState.GatewayReply = gatewayReply;
			responseData.Add(new KeyValuePair<string, string>("Response", gatewayReply.response));
			responseData.Add(new KeyValuePair<string, string>("ResponseCode", gatewayReply.responsecode));
			responseData.Add(new KeyValuePair<string, string>("ResponseDescription", gatewayReply.description));
			responseData.Add(new KeyValuePair<string, string>("ResponseURL", gatewayReply.responseurl));
			responseData.Add(new KeyValuePair<string, string>("Approved", gatewayReply.approved));
			responseData.Add(new KeyValuePair<string, string>("AuthCode", gatewayReply.authcode));
			responseData.Add(new KeyValuePair<string, string>("CVV2Reply", gatewayReply.cvv2reply));
			responseData.Add(new KeyValuePair<string, string>("AVSReply", gatewayReply.avsreply));
			responseData.Add(new KeyValuePair<string, string>("GateId", gatewayReply.gateid));
			responseData.Add(new KeyValuePair<string, string>("BankId", gatewayReply.bankid));
			responseData.Add(new KeyValuePair<string, string>("CorporateCardIndicator", gatewayReply.corporatecardindicator));
			responseData.Add(new KeyValuePair<string, string>("InvoiceNo", gatewayReply.invoiceno));
			responseData.Add(new KeyValuePair<string, string>("FirstName", gatewayReply.firstname));
			responseData.Add(new KeyValuePair<string, string>("LastName", gatewayReply.lastname));
			responseData.Add(new KeyValuePair<string, string>("CardType", gatewayReply.cardtype));
			responseData.Add(new KeyValuePair<string, string>("Last4", gatewayReply.last4));
			responseData.Add(new KeyValuePair<string, string>("ExpMonth", gatewayReply.expmonth));
			responseData.Add(new KeyValuePair<string, string>("ExpYear", gatewayReply.expyear));
			responseData.Add(new KeyValuePair<string, string>("ProcessorToken", gatewayReply.processor_token));
			responseData.Add(new KeyValuePair<string, string>("EMVReplyTags", gatewayReply.emvreplytags));
			responseData.Add(new KeyValuePair<string, string>("ApprovedHSAAmt", gatewayReply.approvedhsaamt));
			responseData.Add(new KeyValuePair<string, string>("ApprovedAmt", gatewayReply.approvedamt));
			responseData.Add(new KeyValuePair<string, string>("Bal", gatewayReply.bal));
			responseData.Add(new KeyValuePair<string, string>("ReturnCheckServiceCharge", gatewayReply.returncheckservicecharge));
			responseData.Add(new KeyValuePair<string, string>("RecvData", gatewayReply.recvdata));
			responseData.Add(new KeyValuePair<string, string>("SendData", gatewayReply.senddata));

			return responseData;
		}

		/// <summary>
		/// Continuation of the reversal. callback[1] takes only the TransactionState and a list,
		/// and no amounts or dispositions change here.
		/// </summary>
		internal static void ReverseEMVAuthorizationResult(Task<object> t, object callback)
		{
			TransactionState transactionState = null;
			List<KeyValuePair<string, string>> paymentData = null;

			Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> callbackInvoke = (Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>)((object[])callback)[0];
			Action<TransactionState, List<KeyValuePair<string, string>>> callbackFinal = (Action<TransactionState, List<KeyValuePair<string, string>>>)((object[])callback)[1];

			if (t.IsFaulted)
			{
				AggregateException flat = t.Exception;
				flat.Handle((x) =>
				{
					return true;
				});

				StringBuilder exceptionSB = new StringBuilder();
				foreach (var exception in flat.Flatten().InnerExceptions)
				{
					Exception current = exception;
					do
					{
						exceptionSB.AppendLine();
						exceptionSB.AppendFormat("{0}\r\n{1}\r\n{2}", current.GetType().Name, current.Message, current.StackTrace);
						exceptionSB.AppendLine();
						current = current.InnerException;
					}
					while (current != null);
					exceptionSB.Append('-', 20);
					exceptionSB.AppendLine();
				}
				exceptionSB.AppendLine();
				transactionState = (TransactionState)((object[])t.AsyncState)[0];
				paymentData = new List<KeyValuePair<string, string>>();
				paymentData.Add(new KeyValuePair<string, string>("Exception", exceptionSB.ToString()));
				callbackInvoke(CommandId.AuthorizationError, paymentData, null, false);	// Create a generic reply to inform Terminal there was an exception thrown
				callbackFinal(transactionState, paymentData);
				return;
			}

			transactionState = (TransactionState)((object[])t.AsyncState)[0];
			paymentData = (List<KeyValuePair<string, string>>)t.Result;

			// The reversal reply goes to the terminal under EMVAuthorizationResult, the same id
			// the chip result uses.
			callbackInvoke(CommandId.EMVAuthorizationResult, paymentData, null, false);
			callbackFinal(transactionState, paymentData);
		}

		/// <summary>
		/// Posts completion EMV tags without a TransactionState. State is a nine-item object[]:
		/// debug flag, transaction URL, stats URL, proxy flag, IWebProxy, int gate id, tag string,
		/// username, password. A wrong type at any index throws InvalidCastException. The reply is
		/// neither returned nor reported.
		/// </summary>
		public static void PostTransactionCompletionTags(object state)
		{
			bool DEBUG_MODE = (bool)((object[])state)[0];
			string transURL = (string)((object[])state)[1];
			string statsURL = (string)((object[])state)[2];
			bool usePreconfigProxy = (bool)((object[])state)[3];
			IWebProxy webProxy = (IWebProxy)((object[])state)[4];

			// The gate id must be a boxed int, so a boxed long or a string fails the cast.
			int gateid = (int)((object[])state)[5];
			string emvtags = (string)((object[])state)[6];
			string username = (string)((object[])state)[7];
			string password = (string)((object[])state)[8];

			Transact.ProcessTransactionCompletionRequest request = new Transact.ProcessTransactionCompletionRequest();
			request.username = username;
			request.password = password;
			request.gateid = gateid;
			request.emvtags = emvtags;
			Transact t = new Transact();
			t.debug = DEBUG_MODE;
			t.transURL = transURL;
			t.statsURL = statsURL;
			t.UsePreconfigProxy = usePreconfigProxy;
			t.Proxy = webProxy;
			// 600 is passed here, against 90 for the authorization calls.
			var x = t.ProcessTransactionCompletion(request, 600);
		}

		/// <summary>
		/// Uploads the captured signature image for the authorized transaction. State is object[] {
		/// TransactionState, invoker }, and the terminal always gets SignatureUploadResult.
		/// </summary>
		public static void UploadSignatureFromDevice(object state)
		{
			TransactionState transactionState = (TransactionState)((object[])state)[0];
			Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool> callback = (Action<CommandId, List<KeyValuePair<string, string>>, List<Tag>, bool>)((object[])state)[1];

			Images images = new Images();
			images.transURL = transactionState.TransURL;
			images.statsURL = transactionState.StatsURL;
			images.UsePreconfigProxy = transactionState.UsePreconfiguredWebProxy;
			images.Proxy = transactionState.WebProxy;

			// Credentials and site come from the stored request, so this must run before anything
			// replaces it.
			Transact.ProcessTransactionRequest gatewayRequest = transactionState.GatewayRequest;
			Images.UploadSignatureRequest uploadSignatureRequest = new Images.UploadSignatureRequest();
			uploadSignatureRequest.username = gatewayRequest.username;
			uploadSignatureRequest.password = gatewayRequest.password;
			uploadSignatureRequest.siteid = gatewayRequest.siteid;
			uploadSignatureRequest.filetype = "2";	// TSS_SignatureTypeJPEG
			// Signature must have at least one entry, and this line is outside the try, so a
			// failure here reaches the caller with no callback.
			uploadSignatureRequest.imagedata = transactionState.Signature[0].Value;	// This is the actual image data, and that is all we need

			List<KeyValuePair<string, string>> data = new List<KeyValuePair<string, string>>();
			Images.UploadSignatureReply gatewayReply = null;
			try
			{
				// Parsing sits inside the try, so a missing or non-numeric gate id becomes an
				// error result.
				uploadSignatureRequest.gateid = int.Parse(transactionState.GatewayReply.gateid);
				gatewayReply = images.UploadSignature(uploadSignatureRequest, 60);
				transactionState.SignatureGatewayReply = gatewayReply;
				data.Add(new KeyValuePair<string, string>("Response", gatewayReply.response));
				data.Add(new KeyValuePair<string, string>("ResponseCode", gatewayReply.responsecode));
				data.Add(new KeyValuePair<string, string>("ResponseDescription", gatewayReply.description));
				data.Add(new KeyValuePair<string, string>("ResponseURL", gatewayReply.responseurl));
			}
			catch (Exception ex)
			{
				StringBuilder exceptionSB = new StringBuilder();
				do
				{
					exceptionSB.AppendLine();
					exceptionSB.AppendFormat("{0}\r\n{1}\r\n{2}", ex.GetType().Name, ex.Message, ex.StackTrace);
					exceptionSB.AppendLine();
					ex = ex.InnerException;
				} while (ex != null);
				exceptionSB.AppendLine();
				// Failures report Response "Error", ResponseCode "2" and the exception chain as
				// the description. ResponseURL is present only on success.
				data.Add(new KeyValuePair<string, string>("Response", "Error"));
				data.Add(new KeyValuePair<string, string>("ResponseCode", "2"));
				data.Add(new KeyValuePair<string, string>("ResponseDescription", exceptionSB.ToString()));
			}
			finally
			{
				// The finally block sends the result on both success and failure.
				callback(CommandId.SignatureUploadResult, data, null, false);
			}
		}

		/// <summary>
		/// Asks the gateway for a surcharge on the transaction amount and card prefix. Exceptions
		/// raised inside the try come back as an error reply.
		/// </summary>
		public static Transact.GetSurchargeReply GetSurcharge(TransactionState transactionState)
		{
			Transact.GetSurchargeReply reply = new Transact.GetSurchargeReply();

			try
			{
				Transact t = new Transact();
				t.debug = transactionState.IsDebug;
				t.transURL = transactionState.TransURL;
				t.statsURL = transactionState.StatsURL;
				t.UsePreconfigProxy = transactionState.UsePreconfiguredWebProxy;
				t.Proxy = transactionState.WebProxy;

				Transact.GetSurchargeRequest request = new Transact.GetSurchargeRequest();
				request.username = transactionState.GatewayRequest.username;
				request.password = transactionState.GatewayRequest.password;
				request.clientid = transactionState.GatewayRequest.clientid;
				request.siteid = transactionState.GatewayRequest.siteid;
				request.amount = transactionState.Amount.ToString("F2", CultureInfo.InvariantCulture);
				// The prefix is the first six characters of Pan, or of EquivalentTrackData when
				// Pan is blank. A shorter string throws, and the catch below handles it.
				request.cardnumber = String.IsNullOrWhiteSpace(transactionState.Pan) ? transactionState.EquivalentTrackData.Substring(0, 6) : transactionState.Pan.Substring(0, 6);
				reply = t.GetSurcharge(request, 600);
			}
			catch (Exception ex)
			{
				// Same "Error"/"2" shape as the signature upload, but the description has only the
				// type and message, with no stack trace.
				reply.responsecode = "2";
				reply.response = "Error";
				reply.description = "'GetSurcharge() threw an exception:" + Environment.NewLine + ex.GetType().Name + Environment.NewLine + ex.Message;
			}

			return reply;
		}
	}
}
