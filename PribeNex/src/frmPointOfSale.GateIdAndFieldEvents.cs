/*
 * Loads a previously processed gateway transaction into the point-of-sale form and handles the
 * form's check-reader, state-combo, card-entry and total events. LoadFromGateId builds a reports
 * client, sets its proxy from configuration and fetches the transaction by id. It switches site if
 * needed, presses the matching payment-method and transaction-type buttons, then fills the
 * customer, card and amount fields. Amounts come from Global.SelectedSearchTransaction, not from
 * the gateway reply, so that object has to be set before the call. The mode buttons set
 * KeyedTransactionMode, which ShowOrHideFields passes to each screen definition it renders.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using NorlaZa;
using System.Data.Common;
using ObteVex;
using VelriDor;
using TaldeTo;
using TalsaNex;
using System.Net;
using System.Globalization;
using Augusta;
namespace PribeNex
{
	public partial class frmPointOfSale : frmEmbeddableForm
	{
		/// <summary>
		/// Gift-card cancel reuses the credit-card cancel path, so any change there affects both.
		/// </summary>
		private void GiftCard_OnCancel()
		{
			CreditCard_OnCancel();
		}

		/// <summary>
		/// The gateway lookup is a blocking call made on the calling thread, with 60 passed as its
		/// second argument; both failure paths clear MagStripe.
		/// </summary>
		public void LoadFromGateId(int GateId, string Trans_Type, string cardtype)
		{
			if (Global.taldeTo == null)
			{
				Global.taldeTo = new TaldeTo.TaldeTo();
			}

			// The URLs are reassigned on every call, even when the shared client already exists,
			// so configuration changes take effect on the next load.
			Global.taldeTo.transURL = cConfiguration.TaldeTo_Trans_URL;
			Global.taldeTo.statsURL = cConfiguration.TaldeTo_Stats_URL;

			TaldeTo.Reports WS = new TaldeTo.Reports();
			WS.transURL = cConfiguration.TaldeTo_Trans_URL;
			WS.statsURL = cConfiguration.TaldeTo_Stats_URL;
			WS.UsePreconfigProxy = cConfiguration.proxy_preconfig;

			// When proxy_preconfig is true the system proxy is used. Otherwise an explicit proxy
			// is built only if proxy_ip is non-blank, and with a blank proxy_ip no proxy is set.
			IWebProxy theProxy = null;
			try
			{
				if (cConfiguration.proxy_preconfig == false)
				{
					if (string.IsNullOrWhiteSpace(cConfiguration.proxy_ip) == false)
					{
						WebProxy NewProxy = new WebProxy();

						if (cConfiguration.proxy_port == 0)
						{
							NewProxy.Address = new Uri(cConfiguration.proxy_ip);
						}
						else
						{
							NewProxy.Address = new UriBuilder("http", cConfiguration.proxy_ip, cConfiguration.proxy_port).Uri;
						}

						// A non-blank username sends explicit credentials; otherwise the proxy
						// uses the default credentials.
						if (string.IsNullOrWhiteSpace(cConfiguration.proxy_username) == false)
						{
							NewProxy.UseDefaultCredentials = false;
							NewProxy.Credentials = new NetworkCredential(cConfiguration.proxy_username, cConfiguration.proxy_password);
						}
						else
						{
							NewProxy.UseDefaultCredentials = true;
						}

						theProxy = NewProxy;
					}
				}
				else
				{
					theProxy = WebRequest.GetSystemWebProxy();
				}
			}
			catch (Exception ex)
			{
				Global.PopupErrorDialog("Proxy Configuration Error", "An exception occurred while setting up the proxy." + Environment.NewLine + Environment.NewLine + "Exception : " + ex.Message + Environment.NewLine + Environment.NewLine + "Proxy Use Disabled");
				theProxy = null;
			}

			WS.Proxy = theProxy;

			TaldeTo.Reports.GetTransactionDetailsRequest Req = new TaldeTo.Reports.GetTransactionDetailsRequest(cConfiguration.TaldeTo_Gateway_Username, cConfiguration.TaldeTo_Gateway_Password, GateId);
			TaldeTo.Reports.GetTransactionDetailsReply Response = WS.GetTransactionDetails(Req, 60);
			// A null reply is treated as the gateway being unreachable; any response other than
			// SUCCESS (case-insensitive) is treated as not found.
			if (Response != null)
			{
				if (Response.response.ToUpper() == "SUCCESS")
				{
					// A siteid of 0 means the reply names no site, so the site is looked up from
					// the gate id. The switch happens first because Global.Current_Site supplies
					// the surcharge and fee settings read further down.
					if (Response.transaction.siteid != 0)
					{
						if (Response.transaction.siteid.ToString() != Global.Current_Site_Id)
						{
							Global.MainForm.SelectSite(Response.transaction.siteid.ToString());
						}
					}
					else
					{
						string SiteId = Global.GetSiteIdFromGateId(GateId.ToString());
						if (SiteId != Global.Current_Site_Id)
						{
							Global.MainForm.SelectSite(SiteId);
						}
					}

					// X and Y open the check screen. The check type picks the combo index by its
					// position in "PCS": P gives 0, C gives 1, S gives 2, and a letter not in the
					// string gives -1, which clears the selection. Exceptions from this block are
					// swallowed.
					if (cardtype.ToUpper() == "X" || cardtype.ToUpper() == "Y")
					{
						btnChecks.PerformClick();
						try
						{
							cmbBusinessCheck.SelectedIndex = "PCS".IndexOf(Response.transaction.checktype);
							cUtilities.ComboBox2_Select_By_Value(cmbState, string.IsNullOrWhiteSpace(Response.transaction.statecode) ? Response.transaction.state : Response.transaction.statecode);
						}
						catch
						{

						}
					}
					else if (cardtype.ToUpper() == "G")
					{
						btnGiftCards.PerformClick();
					}
					else if (cardtype.ToUpper() == "L")
					{
						btnLoyalty.PerformClick();
					}


					// Masked X digits become zeros, so these fields hold placeholder digits rather
					// than the real numbers.
					txtCardNumber.Text = Response.transaction.cardnumber.Replace('X', '0');
					txtAccount.Text = Response.transaction.accountnumber.Replace('X', '0');
					txtRouting.Text = Response.transaction.routeno.Replace('X', '0');

					txtInvoice.Text = Response.transaction.clienttransref;
					double um_amount = cUtilities.safe_str_to_double(Global.SelectedSearchTransaction.amount);
					double um_tip = cUtilities.safe_str_to_double(Global.SelectedSearchTransaction.tip);
					double um_surcharge = cUtilities.safe_str_to_double(Global.SelectedSearchTransaction.surcharge);
					double um_conveniencefee = cUtilities.safe_str_to_double(Global.SelectedSearchTransaction.conveniencefee);
					Original_ConvenienceFee = um_conveniencefee;

					// Amounts within 0.01 of zero count as absent. The base amount subtracts the
					// tip plus whichever of surcharge or fee the site enables. Example: amount
					// 105.00, tip 2.00, surcharge 3.00 with surcharge active gives 100.00.
					if (Math.Abs(um_tip) > 0.01 || Math.Abs(um_surcharge) > 0.01 || Math.Abs(um_conveniencefee) > .01)
					{
						TxtAmountLog("LoadFromGateId (amount)", true, um_amount);
						TxtAmountLog("LoadFromGateId (tax)", true, um_tip);
						if (Global.Current_Site.surcharge_active)
						{
							TxtAmountLog("LoadFromGateId (surcharge)", true, um_surcharge);
							txtAmount.Text = (um_amount - (um_tip + um_surcharge)).ToString("0.00", CultureInfo.InvariantCulture);
							TxtAmountLog("LoadFromGateId", false, um_amount - (um_tip + um_surcharge));
						}
						else if (Global.Current_Site.conveniencefee_enabled)
						{
							TxtAmountLog("LoadFromGateId (conveniencefee)", true, um_conveniencefee);
							txtAmount.Text = (um_amount - (um_tip + um_conveniencefee)).ToString("0.00", CultureInfo.InvariantCulture);
							TxtAmountLog("LoadFromGateId", false, um_amount - (um_tip + um_conveniencefee));
						}
						else
						{
							txtAmount.Text = (um_amount - um_tip).ToString("0.00", CultureInfo.InvariantCulture);
							TxtAmountLog("LoadFromGateId", false, um_amount - um_tip);
						}
					}
					else
					{
						TxtAmountLog("LoadFromGateId (amount only)", true, um_amount);
						txtAmount.Text = um_amount.ToString("0.00", CultureInfo.InvariantCulture);
						TxtAmountLog("LoadFromGateId (amount only)", false, um_amount);
					}

					// Setting cmbAutoSurcharge here raises cmbAutoSurcharge_SelectedIndexChanged
					// whenever the index changes, which calls Handle_Surcharge_Fields.
					if (Global.Current_Site.surcharge_active)
					{
						txtSurchargeAmount.Text = um_surcharge.ToString("0.00");

						if (Global.Current_Site.force_surcharge)
						{
							cmbAutoSurcharge.SelectedIndex = 0; //Yes
						}
						else
						{
							cmbAutoSurcharge.SelectedIndex = 1; //No
						}
					}
					else if (Global.Current_Site.conveniencefee_enabled)
					{
						txtConvenienceFeeAmount.Text = um_conveniencefee.ToString("0.00", CultureInfo.InvariantCulture);
					}

					txtTip.Text = Global.SelectedSearchTransaction.tip;
					// Surcharge and fee are both subtracted whatever the site flags are; in the
					// example above the total is 105.00 - 3.00 = 102.00.
					lblTotal.Text = (cUtilities.safe_str_to_double(Global.SelectedSearchTransaction.amount) - (um_surcharge + um_conveniencefee)).ToString("0.00");

					load_expdate_comboboxes(true);

					// The CVV is never loaded from the reply and has to be entered again.
					txtCvv2.Text = "";

					txtFirstName.Text = Response.transaction.firstname;
					txtLastName.Text = Response.transaction.lastname;
					txtCompany.Text = Response.transaction.company;
					txtStreet.Text = Response.transaction.address;
					txtCity.Text = Response.transaction.city;
					cUtilities.ComboBox2_Select_By_Value(cmbState, Response.transaction.state);
					cUtilities.ComboBox2_Select_By_Value(cmbCountry, Response.transaction.country);
					txtZipcode.Text = Response.transaction.zip;
					txtPhone.Text = Response.transaction.phone;
					txtEmail.Text = Response.transaction.email;

					txtTicket.Text = GateId.ToString();
					cmbTaxType.SelectedIndex = cUtilities.safe_str_to_int(Response.transaction.salestaxtype);
					txtTaxAmount.Text = Response.transaction.salestax;
					txtPurchaseOrder.Text = Response.transaction.po;
					// The tax, tax-amount and PO controls are revealed if any of them carries a
					// value.
					if ((cmbTaxType.SelectedIndex > 0) || cUtilities.safe_str_to_double(txtTaxAmount.Text) > 0.0 || string.IsNullOrWhiteSpace(txtPurchaseOrder.Text) == false)
					{
						lblTaxType.Visible = lblTaxAmount.Visible = lblPurchaseOrder.Visible = cmbTaxType.Visible = txtTaxAmount.Visible = txtPurchaseOrder.Visible = true;
					}

					txtComment.Text = Response.transaction.comment;

					lblTicket.Visible = true;
					txtTicket.Visible = true;
					txtTicket.ReadOnly = true;

					// Restaurant sites take the tip from the gateway reply, overwriting the
					// search-transaction tip set above.
					if (is_restaurant())
					{
						txtTip.Text = Response.transaction.tip.ToString();
					}

					// Index 0 means duplicates are allowed, 1 means they are not.
					cmbAllowDups.SelectedIndex = cConfiguration.allowDuplicates.Equals(true) ? 0 : 1;

					MagStripe = "";

					Find_And_Click_TransTypeButton(Response.transaction.transtype);

					// l3is is true only when Global and Current_Site exist and the site's
					// level3indicator is set. If it is true, or any tax or PO value is present,
					// the fields are set again and set_level_2_control_visibilities runs.
					bool l3is = false;
					if (this.Global != null
						&& this.Global.Current_Site != null)
					{
						if (this.Global.Current_Site.level3indicator == true)
						{
							l3is = this.Global.Current_Site.level3indicator;
						}
					}

					if (l3is == true
						|| cUtilities.safe_str_to_int(Response.transaction.salestaxtype) > 0 //SalesTaxType
						|| string.IsNullOrWhiteSpace(Response.transaction.salestax) == false //SalesTax
						|| string.IsNullOrWhiteSpace(Response.transaction.po) == false //PONumber
						)
					{
						cmbTaxType.SelectedIndex = cUtilities.safe_str_to_int(Response.transaction.salestaxtype);
						txtTaxAmount.Text = Response.transaction.salestax;
						txtPurchaseOrder.Text = Response.transaction.po;
						set_level_2_control_visibilities();
					}

					// Submit availability is checked again only after every field has been filled.
					test_to_enable_submit();
				}
				else
				{
					FlatDialog.Announcement("Unable to locate the Transaction with gateId = " + GateId.ToString(), "Error");
					MagStripe = "";
				}
			}
			else
			{
				FlatDialog.Announcement("Unable to contact TaldeTo Gateway", "Error");
				MagStripe = "";
			}
		}

		/// <summary>
		/// Validation runs before the MICR text is parsed.
		/// </summary>
		private void txtMICR_Leave(object sender, EventArgs e)
		{
			clientside_validate(sender, e);
			HandleMICRLoad();
		}

		/// <summary>
		/// Nothing happens when there is no current site. A parsed account number means a check was
		/// read. It is used only when checks are allowed and the site's checkroute is non-empty and
		/// not ECC (case-insensitive). Otherwise the read is announced as discarded.
		/// </summary>
		private void HandleMICRLoad()
		{
			cCheckReaderUtilities parser = new cCheckReaderUtilities();
			cCheckInfo ci = parser.Parse(txtMICR.Text);



			if (Global.Current_Site != null)
			{
				if (string.IsNullOrEmpty(ci.AccountNumber) == false)
				{
					if (cConfiguration.allow_checks && string.IsNullOrEmpty(Global.Current_Site.checkroute) == false && Global.Current_Site.checkroute.ToUpper() != "ECC")
					{
						string ValidateResult = ci.Validate();

						// On success the account, routing and check-number boxes are locked. The
						// serial box is locked, and its label shown, only when a serial number was
						// read.
						if (ValidateResult == "SUCCESS")
						{
							SafelySetTextBox(ci.AccountNumber, txtAccount);
							SafelySetTextBox(ci.RoutingNumber, txtRouting);
							SafelySetTextBox(ci.CheckNumber, txtCheckNumber);
							SafelySetTextBox(ci.SerialNumber, txtSerialNo);
							SafelySetTextBoxReadOnly(true, txtAccount);
							SafelySetTextBoxReadOnly(true, txtRouting);
							SafelySetTextBoxReadOnly(true, txtCheckNumber);
							SafelySetTextBoxReadOnly(true, txtAccount);
							SafelySetTextBoxReadOnly(!string.IsNullOrWhiteSpace(txtSerialNo.Text), txtSerialNo);
							SafelySetLabelVisibility(!string.IsNullOrWhiteSpace(txtSerialNo.Text), lblSerialNo);
						}
						else
						{
							FlatDialog.Announcement(ValidateResult);
						}
					}
					else
					{
						FlatDialog.Announcement("Check Payment Methods have not be Setup.\nThe information from the Check you just read has been discarded.");
					}
				}
				else
				{
					// Input with no account number is treated as a driver's license scan. It moves
					// into that box and clears the MICR box, but only if the license box is
					// focused; the focus flag is refreshed first.
					RefreshtxtDriversLicenseFocused();
					if (txtDriversLicenseFocused == true)
					{
						SafelySetTextBox(txtMICR.Text, txtDriversLicense);
						SafelySetTextBox("", txtMICR);
					}
				}
			}
		}

		private void cmbState_SelectedIndexChanged(object sender, EventArgs e)
		{
			ApplyStateBasedFieldDisplay();
		}

		/// <summary>
		/// The two-letter prefix of the state text chooses which extra ID field appears. The
		/// prefixes are distinct, so at most one label and box pair is visible; for example, text
		/// beginning with SS shows only the social security field.
		/// </summary>
		public void ApplyStateBasedFieldDisplay()
		{
			lblMilitaryId.Visible = cmbState.Text.StartsWith("CZ");
			txtMilitaryId.Visible = cmbState.Text.StartsWith("CZ");
			lblSocialSecurity.Visible = cmbState.Text.StartsWith("SS");
			txtSocialSecurity.Visible = cmbState.Text.StartsWith("SS");
			lblCOD.Visible = cmbState.Text.StartsWith("CD");
			txtCOD.Visible = cmbState.Text.StartsWith("CD");
		}

		/// <summary>
		/// Owner-draws each state item as its code followed by its value. The value is offset by
		/// the measured width of "WW" so values line up in one column.
		/// </summary>
		private void cmbState_DrawItem(object sender, DrawItemEventArgs e)
		{
			// Draw the default background
			e.DrawBackground();

			// The ComboBox is actually handing us an Int32 for the Index
			// You should guard against a value of -1
			if (e.Index > -1)
			{
				string Code = ((cComboboxItem2)((ComboBox)sender).Items[e.Index]).Text;
				string State = ((cComboboxItem2)((ComboBox)sender).Items[e.Index]).Value;

				// Measure the first string for positioning on the line
				SizeF SizeOfStringCode = e.Graphics.MeasureString("WW", ((ComboBox)sender).Font);

				// An item with a blank code is drawn as "Not Applicable".
				if (string.IsNullOrWhiteSpace(Code))
				{
					e.Graphics.DrawString("Not Applicable", ((ComboBox)sender).Font, Brushes.Black, new RectangleF(e.Bounds.X,
					e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
				}
				else
				{
					// Codes that occur within "SS|CZ|SW|CD" are drawn in blue, all others in
					// black.
					if ("SS|CZ|SW|CD".Contains(Code))
					{
						e.Graphics.DrawString(Code, ((ComboBox)sender).Font, Brushes.Blue, new RectangleF(e.Bounds.X,
					e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
						// Draw the second string
						e.Graphics.DrawString(State, ((ComboBox)sender).Font, Brushes.Blue,
						new RectangleF(
						e.Bounds.X + SizeOfStringCode.Width,
						e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
					}
					else
					{
						e.Graphics.DrawString(Code, ((ComboBox)sender).Font, Brushes.Black, new RectangleF(e.Bounds.X,
						e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
						// Draw the second string
						e.Graphics.DrawString(State, ((ComboBox)sender).Font, Brushes.Black,
						new RectangleF(
						e.Bounds.X + SizeOfStringCode.Width,
						e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
					}
				}
			}

			// Draw the focus rectangle if appropriate
			e.DrawFocusRectangle();
		}

		/// <summary>
		/// Sale and CashAdvance share one branch, which picks the cash-advance screen only if the
		/// current site enables it. Any other transaction type leaves the screen as it is.
		/// </summary>
		private void ShowOrHideFields()
		{
			string type = Get_TransType(false);
			switch (type)
			{
				case "Sale":
				case "CashAdvance":
					if (Global.Current_Site != null && Global.Current_Site.cashadvance_enabled == true)
					{
						RenderScreen(cPOSDefinition.CreditCard_CashAdvance(Global, KeyedTransactionMode));
					}
					else
					{
						RenderScreen(cPOSDefinition.CreditCard_Sale(Global, KeyedTransactionMode));
					}
					break;
				case "Auth":
					RenderScreen(cPOSDefinition.CreditCard_Auth(Global, KeyedTransactionMode));
					break;
				case "Void":
					RenderScreen(cPOSDefinition.CreditCard_Void(Global));
					break;
				case "Credit":
					RenderScreen(cPOSDefinition.CreditCard_Credit(Global, KeyedTransactionMode));
					break;
			}
		}

		/// <summary>
		/// Runs only while the Credit Cards method is selected. Entry counts as manual when no card
		/// reader is configured, or when non-empty card-number text fails Global.capture.IsValid2.
		/// </summary>
		private void ComplicateCreditCardScreen(object sender, EventArgs e)
		{
			if (PaymentMethodButtonSet.Current != null)
			{
				if (PaymentMethodButtonSet.Current.ButtonText == "Credit Cards")
				{
					//
					// alter the view of the screen depending on swiped status
					//
					bool manual = cConfiguration.magswipe_type.ToUpper() == "NONE";  // this system has no card reader
					if (!manual && ((TextBox)sender).Name.ToUpper() == "TXTCARDNUMBER")
					{
						string Trimmed = ((TextBox)sender).Text.Trim();
						if (Trimmed.Trim().Length > 0 && Global.capture.IsValid2(Trimmed) == false)
						{
							manual = true;
						}
					}

					// The screen is re-rendered only while the keyed button is not highlighted in
					// logoBlue. KeyedTransactionMode is not changed here, so ShowOrHideFields
					// renders with its current value.
					if (manual && string.IsNullOrWhiteSpace(((TextBox)sender).Text) == false)
					{
						if (btnModeKeyed.BackColor != Global.logoBlue)
						{
							ShowOrHideFields();
							update_mode_buttons();
						}
						lblError.Text = "";
					}
				}
			}
		}


		/// <summary>
		/// Total = amount + extra tip + tip, for example 100 + 1.50 + 2 = 103.50. It is skipped
		/// while incalc is true, and submit is rechecked only when the sender is the amount box.
		/// </summary>
		private void Update_TxtTotal(object sender, EventArgs e)
		{
			if (incalc == false)
			{
				lblTotal.Text = (cUtilities.safe_str_to_double(txtAmount.Text) +
					cUtilities.safe_str_to_double(txtExtraTip.Text) +
					cUtilities.safe_str_to_double(txtTip.Text)).ToString("0.00");
			}
			if (sender is TextBox && ((TextBox)sender).Name.ToUpper() == "TXTAMOUNT")
			{
				test_to_enable_submit();
			}
		}

		private void lblError_Click(object sender, EventArgs e)
		{

		}

		private void btnModeSwipeChip_Click(object sender, EventArgs e)
		{
			// Only the mode flag and button states change here; the screen is not re-rendered.
			KeyedTransactionMode = false;
			update_mode_buttons();
		}

		private void btnModeKeyed_Click(object sender, EventArgs e)
		{
			KeyedTransactionMode = true;
			update_mode_buttons();
		}

		private void cmbAutoSurcharge_SelectedIndexChanged(object sender, EventArgs e)
		{
			Handle_Surcharge_Fields();
		}

	}
}
