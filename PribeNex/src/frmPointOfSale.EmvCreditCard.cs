/*
 * Builds and starts an EMV card transaction from the point-of-sale form. It runs either through
 * the locally connected pinpad driver in Global.hardware or through a POSVPN client that reaches a
 * pinpad defined on the server. process_emv_creditcard connects or finds the pinpad, then fills
 * the shared TransactionReq and Global.TransactionCfg in a fixed order: form fields, web-managed
 * pinpad settings, surcharge, file-processing overrides, then level 2 data, so each later step can
 * override an earlier one. It logs the result, starts processing with a results callback and a
 * status callback chosen by cConfiguration.update_status_mode, and may then show frmStatus modally
 * and act on Global.KeyedTransactionTransition. The Apply_Web_Managed helpers copy pinpad settings
 * into a config, and the Log helpers write request and config fields to the log.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using ObviRio;
using LanbeNix;
using NorlaZa;
using TaldeTo;
using VeldaTo;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;

namespace PribeNex
{
	public partial class frmPointOfSale : frmEmbeddableForm
	{
		/// <summary>
		/// IsPOSVPN picks the path: true skips the local device connect and needs a VPN id and a
		/// pinpad definition in cConfiguration, false connects the local EMV device. The hotel
		/// argument is read only when is_hotel() holds; file-processing values come from the
		/// FileProcessingHiddenFields member.
		/// </summary>
		private void process_emv_creditcard(cHotelInfo hotel, cHiddenFields hiddenfields, bool IsPOSVPN)
		{
			// ok starts true on the POSVPN path so no local connect is tried; on the local path it
			// takes the result of connect_to_emv_device, and false leads to the error-label branch
			// at the end.
			bool ok = IsPOSVPN;
			cPOSVPNCredentials posvpncredentials = null;
			VPNPinpad vpnPinpad = null;
            
			cUtilities.Log("*******************************", false);
			cUtilities.Log("Entering ProcessEMVCreditcard()", false);
			cUtilities.Log("*******************************", false);

            // Leaves before any connect or request work when no site is selected, since clientid,
            // siteid and priceid are read from it later; the exit banner is not logged in that
            // case.
            if (Global.Current_Site == null) return;

			if (!ok)
			{
				cUtilities.Log("Connecting to EMV Device", false);
				ok = Global.connect_to_emv_device(false, false, false);
			}

			if (ok)
			{
				if (!IsPOSVPN)
				{
					cUtilities.Log("Setting Hardware Config for " + CurrentPaymentMethod.ToString(), false);
					// The local hardware config is chosen from the payment method here, before
					// Global.hardware is set up and called further down.
					Global.set_hardware_config(CurrentPaymentMethod);
				}
				else
				{
					cUtilities.Log("Setting POSVPN Hardware Config for " + CurrentPaymentMethod.ToString(), false);

					// A blank VPN id cancels the sale with an announcement and nothing is sent.
					if (!String.IsNullOrEmpty(cConfiguration.posvpn_vpnid))
					{
						posvpncredentials = Global.GetPOSVPNCredentials();
						
						// The POSVPN client is created only once and kept in the posvpn field for
						// later sales; its log output goes to UpdateInvisibleStatus.
						if (posvpn == null)
						{
							posvpn = new LanbeNix.ElleLio();
							if (posvpn != null)
							{
								posvpn.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                                posvpn.LogRoutine += UpdateInvisibleStatus;
                            }
						}

						// The pinpad lookup is authenticated with the stored POSVPN credentials,
						// so GetPOSVPNCredentials must have returned them before this point.
						LanbeNix.POSVPNGetClientVPNIDsRequest request = 
							new POSVPNGetClientVPNIDsRequest(posvpncredentials.Username, posvpncredentials.Password); 

						// Test mode is on when the lower-cased transaction URL contains either
						// test host name; the same check is repeated before the transaction is
						// sent.
						posvpn.Test = (cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.taldeto.com") || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.taldeto.com"));
						posvpn.VPNURLOverride = cConfiguration.posvpn_url;
						posvpn.Debug = cConfiguration.TaldeTo_Debug;
						// The reply maps keys to lists of pinpads; a non-SUCCESS response is shown
						// to the user but does not stop processing by itself, the pinpad search
						// below decides.
						GetClientVPNIDsAndPinPadsReply reply = posvpn.GetClientVPNIDsAndPinPads(request, 0);

						if (reply.response.ToUpper() != "SUCCESS")
						{
							FlatDialog.Announcement(reply.description, reply.response,0,0,0);
						}

						// A missing or empty pinpad map cancels the sale with a message naming the
						// POSVPN username.
						if (reply.vpnids_pinpads != null && reply.vpnids_pinpads.Count > 0)
						{
							if (reply.vpnids_pinpads != null)
							{
								// A list matches when its first pinpad's vpn_id equals the
								// configured VPN id, both trimmed and upper-cased, so ' ab1 '
								// matches 'AB1'. Inside a matching list the first pinpad whose id
								// equals posvpn_pinpaddefinition is taken, and the outer break
								// stops at the first hit, so with duplicate ids the earliest one
								// wins.
								foreach (List<VPNPinpad> PinpadList in reply.vpnids_pinpads.Values)
								{
									if (PinpadList.Count > 0 && PinpadList[0].vpn_id.Trim().ToUpper() == cConfiguration.posvpn_vpnid.Trim().ToUpper())
									{
										foreach (VPNPinpad p in PinpadList)
										{
											if (p.id == cConfiguration.posvpn_pinpaddefinition)
											{
												vpnPinpad = p;
												break;
											}
										}
									}

									if (vpnPinpad != null)
									{
										break;
									}
								}
								
								if (vpnPinpad != null)
								{
									// With a pinpad found, the POSVPN hardware config is set and
									// ConnectReq is built from its vpn_id, DLL class, ssl and port
									// plus the credentials; ssl text that cannot be parsed becomes
									// false.
									Global.set_posvpn_config(posvpncredentials, vpnPinpad, CurrentPaymentMethod);

									// ConnectReq is a form member, so Apply_Web_Managed_Config and
									// Log_ConnectReq below read this same object.
									ConnectReq = new DeviceConnectRequest();
									ConnectReq.vpn_id = vpnPinpad.vpn_id;
									ConnectReq.vpn_username = posvpncredentials.Username;
									ConnectReq.vpn_password = posvpncredentials.Password;
									ConnectReq.DLLclass = vpnPinpad.DLLclass;
									ConnectReq.ssl = cUtilities.safe_str_to_bool(vpnPinpad.ssl, false);
									ConnectReq.port = cUtilities.safe_str_to_int(vpnPinpad.port);
								}
								else
								{
									// Reached when the VPN id matched no list or the matching list
									// had no pinpad with the configured definition number.
									FlatDialog.Announcement("The POSVPN VpnID : [" + cConfiguration.posvpn_vpnid + "] does not contain Pinpad Definition #" + cConfiguration.posvpn_pinpaddefinition.ToString(), "Transaction Cancelled", 0, 0, 0);
									return;
								}
							}
						}
						else
						{
							FlatDialog.Announcement("Username : [" + posvpncredentials.Username + "] has no VPNIDs associated with it.", "Transaction Cancelled", 0, 0, 0);
							return;
						}
					}
					else
					{
						FlatDialog.Announcement("The POSVPN VpnID is blank.", "Transaction Cancelled", 0, 0, 0);
						return;  													  
					}
				}

				// Both paths share this part; a new TransactionReq replaces any earlier one on the
				// form, taking gateway settings, the current site and the form inputs, with key
				// left empty.
				TransactionReq = new DeviceTransactionRequest();
				TransactionReq.username = cConfiguration.TaldeTo_Gateway_Username;
				TransactionReq.password = cConfiguration.TaldeTo_Gateway_Password;
				TransactionReq.clientid = Global.Current_Site.clientid;
				TransactionReq.siteid = Global.Current_Site.siteid;
				TransactionReq.priceid = Global.Current_Site.priceid;
				TransactionReq.key = "";
				TransactionReq.product = Global.SetProductID();
				// The version sent is the trimmed program version with the letter E appended.
				TransactionReq.version = Global.Program_Version_Number().Trim() + "E";
                TransactionReq.transtype = this.Get_TransType(true);
				// The amount is the total label's text as displayed; the surcharge step below may
				// replace it with the total plus surcharge.
				TransactionReq.amount = lblTotal.Text ;
				TransactionReq.firstname = txtFirstName.Text;
				TransactionReq.lastname = txtLastName.Text;
                TransactionReq.company = txtCompany.Text;
                TransactionReq.address = txtStreet.Text;
				TransactionReq.city = txtCity.Text;
				// State is blank when the combo text contains N/A or NOT APPLICABLE in any case;
				// otherwise it goes through SafeSubString with start 0 and length 2, as country
				// does below.
				TransactionReq.state = (cmbState.Text.ToUpper().Contains("N/A") || cmbState.Text.ToUpper().Contains("NOT APPLICABLE") ? "" : cUtilities.SafeSubString(cmbState.Text,0,2));
				TransactionReq.country = cUtilities.SafeSubString(cmbCountry.Text, 0, 2);
				TransactionReq.zip = txtZipcode.Text;
				TransactionReq.phone = txtPhone.Text;
				TransactionReq.email = txtEmail.Text;
				TransactionReq.clienttransref = txtInvoice.Text;
				// Duplicates are allowed only when the first entry of cmbAllowDups is selected;
				// partial approval follows the allowPartial setting.
				TransactionReq.allow_duplicates = (cmbAllowDups.SelectedIndex == 0 ? "Yes" : "No");
				TransactionReq.allow_partial = (cConfiguration.allowPartial == true ? "Yes" : "No");
                TransactionReq.comment = txtComment.Text;

				if (cConfiguration.UseCardholderName == true)
				{
					TransactionReq.industry_specifics.Add("use_cardholder_name", "yes");
				}

				// Gift and loyalty cards are tagged with cardtype GC or LC; for other cards at a
				// restaurant the cfg_tip set here can still be overwritten by
				// Apply_Web_Managed_Config below when a live pinpad is supplied.
				if ((CurrentPaymentMethod == ePaymentMethod.GiftCard) || (CurrentPaymentMethod == ePaymentMethod.Loyalty))
				{
					TransactionReq.industry_specifics.Add("cardtype", CurrentPaymentMethod == ePaymentMethod.GiftCard ? "GC" : "LC");
				}
				else if (is_restaurant())
				{
					// TIP functionality from keyed transactions
					// on restaurants is handled by the pinpad
					// and NOT the TaldeTo software.
					Global.TransactionCfg.cfg_tip = "1";
				}

				// check to see if the username is the same as the reseller account.
				// if so then always set the clerkname to "ADMIN"
				if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id)
				{
					TransactionReq.clerkname = "ADMIN";
				}

				if (this.is_hotel())
				{
					cUtilities.Log("Adding Hotel Information", false);                    
					// Hotel details are written into industry_specifics, next to any cardtype or
					// cardholder-name entries added above.
					this.AddHotelInfo2IndustrySpecifics(hotel, TransactionReq.industry_specifics);
				}

                // deviceid is set before Apply_Web_Managed_Config, which does not change any
                // request field.
                TransactionReq.deviceid = cConfiguration.device_id;

                // Runs after the form fields and the tip flag so web-managed pinpad values take
                // precedence; on the local path vpnPinpad is null and nothing changes.
                this.Apply_Web_Managed_Config(vpnPinpad, ConnectReq, Global.TransactionCfg, TransactionReq);


				// Surcharge is reset on every run, which also overrides any cfg_surcharge just
				// copied from the pinpad, then enabled only when the site has surcharging active.
				// The first auto-surcharge option sets the flag alone; otherwise a nonzero typed
				// amount is added to the total. For example, total 100.00 with surcharge 3.5 sends
				// surcharge 3.50 and amount 103.50, formatted with the invariant culture so the
				// decimal separator is always a dot.
				Global.TransactionCfg.cfg_surcharge = "0";
				if (Global.Current_Site.surcharge_active)
				{
					if (cmbAutoSurcharge.SelectedIndex == 0)
					{
						Global.TransactionCfg.cfg_surcharge = "1";
					}
					else
					{
						double surcharge = cUtilities.safe_str_to_double(txtSurchargeAmount.Text, 0);

						if (surcharge != 0)
						{
							Global.TransactionCfg.cfg_surcharge = "1";
							TransactionReq.surcharge = surcharge.ToString("0.00", CultureInfo.InvariantCulture);
							double rawamt = cUtilities.safe_str_to_double(TransactionReq.amount, 0);
							TransactionReq.amount = (rawamt + surcharge).ToString("0.00", CultureInfo.InvariantCulture);
						}
					}
				}

				// During file processing each non-empty hidden field replaces the value built so
				// far, and a null or empty one keeps it. blind_credit is added only when it is not
				// blank.
				if (FileProcessingHiddenFields != null && Global.Current_Trx_Is_FileProcessing)
				{
					cUtilities.Log("FileProcessingHiddenFields is not null.  Overwriting TransactionReq and TransactionCfg values as needed.", false);
					TransactionReq.country = ((FileProcessingHiddenFields.country ?? "") == "" ? TransactionReq.country : FileProcessingHiddenFields.country);
					TransactionReq.allow_partial = ((FileProcessingHiddenFields.allow_partial ?? "") == "" ? TransactionReq.allow_partial : FileProcessingHiddenFields.allow_partial);
					Global.TransactionCfg.cfg_contactlessMode = ((FileProcessingHiddenFields.contactless_mode ?? "") == "" ? Global.TransactionCfg.cfg_contactlessMode : FileProcessingHiddenFields.contactless_mode);
					Global.TransactionCfg.cfg_cashback = ((FileProcessingHiddenFields.offer_cashback ?? "") == "" ? Global.TransactionCfg.cfg_cashback : FileProcessingHiddenFields.offer_cashback);
					Global.TransactionCfg.cfg_PINdebit = ((FileProcessingHiddenFields.pin_debit ?? "") == "" ? Global.TransactionCfg.cfg_PINdebit : FileProcessingHiddenFields.pin_debit);
					Global.TransactionCfg.cfg_signature = ((FileProcessingHiddenFields.signature ?? "") == "" ? Global.TransactionCfg.cfg_signature : FileProcessingHiddenFields.signature);
					Global.TransactionCfg.cfg_requireEncryption = ((FileProcessingHiddenFields.requireEncryption ?? "") == "" ? Global.TransactionCfg.cfg_requireEncryption : FileProcessingHiddenFields.requireEncryption);
					Global.TransactionCfg.cfg_quickchip = ((FileProcessingHiddenFields.quickchip ?? "") == "" ? Global.TransactionCfg.cfg_quickchip : FileProcessingHiddenFields.quickchip);
					Global.TransactionCfg.cfg_totals = ((FileProcessingHiddenFields.confirm_totals ?? "") == "" ? Global.TransactionCfg.cfg_totals : FileProcessingHiddenFields.confirm_totals);
					if (!String.IsNullOrWhiteSpace(FileProcessingHiddenFields.blind_credit)) TransactionReq.industry_specifics.Add("blind_credit", FileProcessingHiddenFields.blind_credit);
					TransactionReq.corporatecard = ((FileProcessingHiddenFields.businesscard ?? "") == "" ? TransactionReq.corporatecard : FileProcessingHiddenFields.businesscard);
					TransactionReq.salestax = ((FileProcessingHiddenFields.salestax ?? "") == "" ? TransactionReq.salestax : FileProcessingHiddenFields.salestax);
					TransactionReq.salestaxtype = ((FileProcessingHiddenFields.salestaxtype ?? "") == "" ? TransactionReq.salestaxtype : FileProcessingHiddenFields.salestaxtype);
					TransactionReq.po = ((FileProcessingHiddenFields.po ?? "") == "" ? TransactionReq.po : FileProcessingHiddenFields.po);
				}

				// Level 2 data comes last and so overrides file-processing tax and PO values. The
				// tax type starts as the combo index as text and becomes 1 when the tax amount
				// parses above zero: index 0 with tax 2.50 sends type 1, with tax 0 it stays 0.
				if (include_level_2_data())
				{
                    TransactionReq.salestaxtype = cmbTaxType.SelectedIndex.ToString();
					TransactionReq.salestax = txtTaxAmount.Text;
					if (cUtilities.safe_str_to_double(TransactionReq.salestax ?? "", 0d) > 0) TransactionReq.salestaxtype = "1";
					TransactionReq.po = txtPurchaseOrder.Text;
				}

				// ConnectReq is logged only when set; the config and request are logged after
				// every override so the log matches what is sent.
				if (ConnectReq != null)
				{
					this.Log_ConnectReq(ConnectReq);
				}
				this.Log_TransactionCfg(Global.TransactionCfg);
				this.Log_TransactionReq(TransactionReq);

				if (IsPOSVPN)
				{
					cUtilities.Log("POSVPN Processing Branch", false);

					if (posvpn != null)
					{
						if (posvpncredentials != null)
						{
							try
							{
								// The status form is built without a hardware object, is handed
								// the POSVPN client and hides the check button for this path.
								frmStatus = new frmProcessingStatus(Global, null, true, "", 0, 0, 0);
								frmStatus.isPOSVPN = true;
								posvpn.Debug = cConfiguration.TaldeTo_Debug;
								frmStatus.POSVPN = posvpn;
								frmStatus.btnCheck.Visible = false;
								// Test mode, URL override and proxy are set again here so the
								// current configuration applies even though the client is kept
								// between sales.
								posvpn.Test = (cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.taldeto.com") || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.taldeto.com"));
								posvpn.VPNURLOverride = cConfiguration.posvpn_url;
								posvpn.Proxy = Global.GetProxy();
								posvpn.UsePreconfigProxy = false;

								// called functions don't always log the request object so 
								// as a fail safe added this code which will set the cfg_emvEnabled to 0 when performing a credit (refund) and the 
								// allow_emv_on_refund vpn setting is false.
								if ((TransactionReq != null) && (Global.TransactionCfg != null) && (((TransactionReq.transtype.ToUpper() == "CREDIT")) && cUtilities.safe_str_to_bool(Global.TransactionCfg.cfg_emvEnabled, false) && (vpnPinpad!=null) && (!cUtilities.safe_str_to_bool(vpnPinpad.cfg_emvRefundEnabled,false))))
								{
									// Applies only to a CREDIT with EMV enabled and a pinpad whose
									// cfg_emvRefundEnabled does not parse to true; unlike the
									// local path, quickchip is left as it is.
									Global.TransactionCfg.cfg_emvEnabled = "0";
								}

								// The status callback follows update_status_mode: D, or A outside
								// file processing, feeds frmStatus, which is later shown modally;
								// L, or A during file processing, feeds the embedded label; any
								// other value uses UpdateInvisibleStatus. Results arrive through
								// GetPOSVPNResults.
								if ((cConfiguration.update_status_mode == 'A' && !Global.Current_Trx_Is_FileProcessing) || cConfiguration.update_status_mode == 'D')
								{
									cUtilities.Log("Calling ProcessTransactionAsync (1)", false);
									posvpn.ProcessTransactionAsync(ConnectReq, Global.TransactionCfg, TransactionReq, 0, this.GetPOSVPNResults, frmStatus.UpdateStatusLabel);
								}
								else if ((cConfiguration.update_status_mode == 'A' && Global.Current_Trx_Is_FileProcessing) || cConfiguration.update_status_mode == 'L')
								{
									cUtilities.Log("Calling ProcessTransactionAsync (2)", false);
									posvpn.ProcessTransactionAsync(ConnectReq, Global.TransactionCfg, TransactionReq, 0, this.GetPOSVPNResults, UpdateEmbeddedStatusLabel);
								}
								else
								{
									cUtilities.Log("Calling ProcessTransactionAsync (3)", false);
									posvpn.ProcessTransactionAsync(ConnectReq, Global.TransactionCfg, TransactionReq, 0, this.GetPOSVPNResults, UpdateInvisibleStatus);
								}
							}
							catch (Exception ex)
							{
								// Failures here are logged and announced, and the sale is cancelled.
								cUtilities.Log_with_no_return_value("Exception while calling procestransactionasync() : " + ex.Message, false);
								FlatDialog.Announcement("The transaction could not be started : " + ex.Message, "Transaction Cancelled", 0, 0, 0);
								return;
							}
						}
						else
						{
							// Reached when no credentials were loaded, for example when the VPN-id
							// branch above was not taken.
							FlatDialog.Announcement("Internal Error : The POSVPN Creds Class has not been initialized", "Transaction Cancelled", 0, 0, 0);
							return;
						}
					}
					else
					{
						FlatDialog.Announcement("Internal Error : The POSVPN Class has not been initialized", "Transaction Cancelled", 0, 0, 0);
						return;
					}
				}
				else
				{
					try
					{
						Global.PinpadDLLsActive = true;

						cUtilities.Log("Not POSVPN Processing Branch", false);
						// The local status form is given Global.hardware; gateway URLs, debug flag
						// and proxy are set on the hardware object before the transaction starts.
						frmStatus = new frmProcessingStatus(Global, Global.hardware, true, "", 0, 0, 0);

						Global.hardware.statsURL = cConfiguration.TaldeTo_Stats_URL;
						Global.hardware.transURL = cConfiguration.TaldeTo_Trans_URL;
						Global.hardware.debug = cConfiguration.TaldeTo_Debug;
						Global.hardware.Proxy = Global.GetProxy();
						Global.hardware.UsePreconfigProxy = false;

						// During file processing the check button shows only when the XML payment
						// type is not CHECK and the site has a non-blank check route.
						if (Global.Current_Trx_Is_FileProcessing && Global.XMLRequest != null)
						{
							bool vischeck = (Global.XMLRequest.paymenttype.ToString() != "CHECK");
							if (vischeck && Global.Current_Site != null) vischeck = !string.IsNullOrWhiteSpace(Global.Current_Site.checkroute);
							frmStatus.btnCheck.Visible = vischeck;
						}

						// Called functions don't always log the request object so 
						// as a fail safe added this code which will set the EMV modes to off when performing
						// a credit (refund) transaction and the allow_emv_on_refund vpn setting is false.
						if ((TransactionReq != null) && (Global.TransactionCfg != null) && (((TransactionReq.transtype.ToUpper() == "CREDIT")) && cUtilities.safe_str_to_bool(Global.TransactionCfg.cfg_emvEnabled, false) && !cConfiguration.emv_on_refund))
						{
							// Here the check uses the global emv_on_refund setting rather than a
							// per-pinpad flag.
							Global.TransactionCfg.cfg_emvEnabled = "0";
							Global.TransactionCfg.cfg_quickchip = "0";
						}

						Global.PinpadDLLsActive = true;
						// Same mode rules as the POSVPN branch, with GetResults as the results
						// callback; in the last case no status callback is passed.
						if ((cConfiguration.update_status_mode == 'A' && !Global.Current_Trx_Is_FileProcessing) || cConfiguration.update_status_mode == 'D')
						{
							cUtilities.Log("Calling ProcessTransactionAsync (4)", false);
							Global.hardware.ProcessTransaction(Global.TransactionCfg, TransactionReq, this.GetResults, frmStatus.UpdateStatusLabel);
						}
						else if ((cConfiguration.update_status_mode == 'A' && Global.Current_Trx_Is_FileProcessing) || cConfiguration.update_status_mode == 'L')
						{
							cUtilities.Log("Calling ProcessTransactionAsync (5)", false);
							Global.hardware.ProcessTransaction(Global.TransactionCfg, TransactionReq, this.GetResults, this.UpdateEmbeddedStatusLabel);
						}
						else
						{
							cUtilities.Log("Calling ProcessTransactionAsync (6)", false);
							Global.hardware.ProcessTransaction(Global.TransactionCfg, TransactionReq, this.GetResults, null);
						}
					}
					catch (Exception ex)
					{
						cUtilities.Log_with_no_return_value("Exception while Calling ProcessTransactionAsynch(2) : " + ex.Message, false);
						FlatDialog.Announcement("The transaction could not be started : " + ex.Message, "Transaction Cancelled", 0, 0, 0);
						return;
					}
				}


				// The dialog is shown modally only in the modes that fed frmStatus; in the other
				// modes the method goes straight to the exit log after starting the transaction.
				// An error while showing it is logged and otherwise ignored.
				frmStatus.TopMost = true;
				if ((cConfiguration.update_status_mode == 'A' && !Global.Current_Trx_Is_FileProcessing) || cConfiguration.update_status_mode == 'D')
				{
					try
					{
						cUtilities.Log("Showing Status Dialog Box", false);
						frmStatus.ShowDialog();
					}
					catch (Exception ex)
					{
						cUtilities.Log_with_no_return_value("Exception during display of Status Dialog : " + ex.Message, false);
					}

					// After the dialog closes, a nonzero KeyedTransactionTransition redirects the
					// sale: 3 moves to check, 2 sets KeyedTransactionMode, clears onsubmit and
					// submits again for keyed entry on the pinpad, and any other positive value
					// switches to keyed entry on screen. DoEvents lets pending UI messages run
					// around each switch.
					if (Global.KeyedTransactionTransition > 0)
					{
						if (Global.KeyedTransactionTransition == 3)
						{
							Application.DoEvents();

							cUtilities.Log("Transfer to Check Selected", false);
							safe_checkbutton_click();

							Application.DoEvents();
						}
						else if (Global.KeyedTransactionTransition == 2)
						{
							// Transition to Keyed on Pinpad
							Application.DoEvents();

							cUtilities.Log("Transfer to Keyed on Pinpad Selected", false);

							KeyedTransactionMode = true;
							onsubmit = 0;
							safe_submitbutton_click();
							Application.DoEvents();
						}
						else
						{
							Application.DoEvents();
							cUtilities.Log("Transfer to Keyed on Screen Selected", false);

							safe_modekeyedbutton_click();
							Application.DoEvents();
						}

						// Reset so the redirect happens only once and a later sale does not repeat
						// it.
						Global.KeyedTransactionTransition = 0;
					}
				}
			}
			else
			{
				// Reached only when the local EMV device could not be connected; the field panel
				// is scrolled back to the top and focus goes to the card number box.
				lblError.ForeColor = Color.Maroon;
				lblError.Text = "Could not connect to emv device.";
				pnlFields.VerticalScroll.Value = 0;
				cUtilities.Log("Error Label set to " + lblError.Text, false);
                txtCardNumber.Focus();
            }

			cUtilities.Log("******************************", false);
			cUtilities.Log("Exiting ProcessEMVCreditcard()", false);
			cUtilities.Log("******************************", false);
		}

        /// <summary>
        /// the fields of a pinpad definition that are able to be set via TaldeTo Web:
        ///          port, ssl
        ///          (Yes/No Options) cfg_tip, cfg_PINdebit, cfg_credit, cfg_gift
        ///          cfg_loyalty, cfg_cashback, cfg_surcharge, cfg_convenienceFee, cfg_totals,
        ///          cfg_signature, cfg_receipt, cfg_emvEnabled, cfg_swipeEnabled, 
        ///          cfg_contactlessMode, cfg_emvMerchantDecision, cfg_emvConnectivityStatus,
        ///          cfg_swipeReceiptThreshold, cfg_requireEncryption, cfg_quickchip
        ///          cfg_NOCVM_SignatureThreshold
        /// </summary>
        /// <param name="pinpad"></param>
        /// <param name="devicetransactionconfig"></param>
        private void Apply_Web_Managed_Config(VPNPinpad pinpad, DeviceConnectRequest connectreq, DeviceTransactionConfig devicetransactionconfig, DeviceTransactionRequest transactionreq)
        {
            // Acts only on a non-null pinpad whose alive text parses to true or cannot be parsed,
            // which defaults to true. Every listed field is replaced, even with an empty value
            // from the pinpad definition, so earlier values such as the restaurant cfg_tip are
            // lost.
            if (pinpad != null && cUtilities.safe_str_to_bool(pinpad.alive, true)  )
            {
                cUtilities.Log("Applying Web Managed Settings for Pinpad : " + pinpad.pinpad_aliasname, false);
                connectreq.DLLclass = pinpad.DLLclass;
                // The port and ssl fallbacks read this.ConnectReq rather than the connectreq
                // parameter; process_emv_creditcard passes that same object, and its ssl must hold
                // a value for .Value to succeed.
                connectreq.port = cUtilities.safe_str_to_int(pinpad.port, this.ConnectReq.port);
                connectreq.ssl = cUtilities.safe_str_to_bool(pinpad.ssl, this.ConnectReq.ssl.Value);

                devicetransactionconfig.cfg_tip = pinpad.cfg_tip;
                devicetransactionconfig.cfg_PINdebit = pinpad.cfg_PINdebit;
                devicetransactionconfig.cfg_credit = pinpad.cfg_credit;
                devicetransactionconfig.cfg_gift = pinpad.cfg_gift;
                devicetransactionconfig.cfg_loyalty = pinpad.cfg_loyalty;
                devicetransactionconfig.cfg_cashback = pinpad.cfg_cashback;
                devicetransactionconfig.cfg_surcharge = pinpad.cfg_surcharge;
                devicetransactionconfig.cfg_convenienceFee = pinpad.cfg_convenienceFee;
                devicetransactionconfig.cfg_totals = pinpad.cfg_totals;
                devicetransactionconfig.cfg_signature =  pinpad.cfg_signature;
                devicetransactionconfig.cfg_receipt = pinpad.cfg_receipt;
                devicetransactionconfig.cfg_emvEnabled = pinpad.cfg_emvEnabled;
                devicetransactionconfig.cfg_swipeEnabled = pinpad.cfg_swipeEnabled;
                devicetransactionconfig.cfg_contactlessMode = pinpad.cfg_contactlessMode;
                devicetransactionconfig.cfg_emvMerchantDecision = pinpad.cfg_emvMerchantDecision;
                devicetransactionconfig.cfg_emvConnectivityStatus = pinpad.cfg_emvConnectivityStatus;
                devicetransactionconfig.cfg_swipeReceiptThreshold = pinpad.cfg_swipeReceiptThreshold;
                devicetransactionconfig.cfg_requireEncryption = pinpad.cfg_requireEncryption;
                devicetransactionconfig.cfg_quickchip = pinpad.cfg_quickchip;
                devicetransactionconfig.cfg_NOCVM_SignatureThreshold = pinpad.cfg_NOCVM_SignatureThreshold;
                devicetransactionconfig.cfg_EBT = pinpad.cfg_ebt;
                devicetransactionconfig.cfg_FoodStamps = pinpad.cfg_foodstamps;
                devicetransactionconfig.cfg_WIC = pinpad.cfg_wic;
            }
        }

        /// <summary>
        /// the fields of a pinpad definition that are able to be set via TaldeTo Web:
        ///          port, ssl
        ///          (Yes/No Options) cfg_tip, cfg_PINdebit, cfg_credit, cfg_gift
        ///          cfg_loyalty, cfg_cashback, cfg_surcharge, cfg_convenienceFee, cfg_totals,
        ///          cfg_signature, cfg_receipt, cfg_emvEnabled, cfg_swipeEnabled, 
        ///          cfg_contactlessMode, cfg_emvMerchantDecision, cfg_emvConnectivityStatus,
        ///          cfg_swipeReceiptThreshold, cfg_requireEncryption, cfg_quickchip
        ///          cfg_NOCVM_SignatureThreshold
        /// </summary>
        /// <param name="pinpad"></param>
        /// <param name="devicetransactionconfig"></param>
        private void Apply_Web_Managed_Keyed_Config(VPNPinpad pinpad, DeviceConnectRequest connectreq, DeviceKeyedTransactionConfig devicetransactionconfig, DeviceTransactionRequest transactionreq)
        {
            // Same rules as Apply_Web_Managed_Config, but for the keyed config: it copies the
            // address, zip and CVV2 prompt settings and none of the EMV, PIN-debit, cashback,
            // contactless or quickchip settings.
            if (pinpad != null && cUtilities.safe_str_to_bool(pinpad.alive, true))
            {
                cUtilities.Log("Applying Web Managed Settings for Pinpad : " + pinpad.pinpad_aliasname, false);
                connectreq.DLLclass = pinpad.DLLclass;
                connectreq.port = cUtilities.safe_str_to_int(pinpad.port, this.ConnectReq.port);
                connectreq.ssl = cUtilities.safe_str_to_bool(pinpad.ssl, this.ConnectReq.ssl.Value);

                devicetransactionconfig.cfg_tip = pinpad.cfg_tip;
                devicetransactionconfig.cfg_credit = pinpad.cfg_credit;
                devicetransactionconfig.cfg_gift = pinpad.cfg_gift;
                devicetransactionconfig.cfg_loyalty = pinpad.cfg_loyalty;
                devicetransactionconfig.cfg_surcharge = pinpad.cfg_surcharge;
                devicetransactionconfig.cfg_convenienceFee = pinpad.cfg_convenienceFee;
                devicetransactionconfig.cfg_totals = pinpad.cfg_totals;
                devicetransactionconfig.cfg_signature = pinpad.cfg_signature;
                devicetransactionconfig.cfg_receipt = pinpad.cfg_receipt;
                devicetransactionconfig.cfg_addressprompt = pinpad.cfg_addressprompt;
                devicetransactionconfig.cfg_zipprompt = pinpad.cfg_zipprompt;
                devicetransactionconfig.cfg_cvv2prompt = pinpad.cfg_cvv2prompt;
                devicetransactionconfig.cfg_swipeReceiptThreshold = pinpad.cfg_swipeReceiptThreshold;
                devicetransactionconfig.cfg_requireEncryption = pinpad.cfg_requireEncryption;
                devicetransactionconfig.cfg_EBT = pinpad.cfg_ebt;
                devicetransactionconfig.cfg_FoodStamps = pinpad.cfg_foodstamps;
                devicetransactionconfig.cfg_WIC = pinpad.cfg_wic;
            }
        }

        /// <summary>
        /// Writes one line per request field as name = [value], then one line per
        /// industry_specifics entry. The key is written as eight asterisks when set and the
        /// password is not written, so neither reaches the log. A null request logs a single line.
        /// </summary>
        private void Log_TransactionReq(DeviceTransactionRequest TransactionReq)
		{
			if (TransactionReq != null)
			{
				cUtilities.Log("TransactionReq.username = [" + TransactionReq.username + "]", false);
				cUtilities.Log("TransactionReq.clientid = [" + TransactionReq.clientid.ToString() + "]", false);
				cUtilities.Log("TransactionReq.siteid = [" + TransactionReq.siteid.ToString() + "]", false);
				cUtilities.Log("TransactionReq.priceid = [" + TransactionReq.priceid.ToString() + "]", false);
				cUtilities.Log("TransactionReq.product = [" + TransactionReq.product + "]", false);
                cUtilities.Log("TransactionReq.version = [" + TransactionReq.version + "]", false);
                cUtilities.Log("TransactionReq.key = [" + (String.IsNullOrEmpty(TransactionReq.key) ? "" : "********") + "]", false);
				cUtilities.Log("TransactionReq.transtype = [" + TransactionReq.transtype + "]", false);
				cUtilities.Log("TransactionReq.authcode = [" + TransactionReq.authcode + "]", false);
				cUtilities.Log("TransactionReq.clienttransref = [" + TransactionReq.clienttransref + "]", false);
				cUtilities.Log("TransactionReq.gateid = [" + TransactionReq.gateid.ToString() + "]", false);
				cUtilities.Log("TransactionReq.amount = [" + TransactionReq.amount + "]", false);
				cUtilities.Log("TransactionReq.gratuity = [" + TransactionReq.gratuity + "]", false);
				cUtilities.Log("TransactionReq.surcharge = [" + TransactionReq.surcharge + "]", false);
				cUtilities.Log("TransactionReq.conveniencefee = [" + TransactionReq.conveniencefee + "]", false);
				cUtilities.Log("TransactionReq.allow_partial = [" + TransactionReq.allow_partial + "]", false);
                cUtilities.Log("TransactionReq.allow_duplicates = [" + TransactionReq.allow_duplicates + "]", false);
                cUtilities.Log("TransactionReq.emvmode = [" + TransactionReq.emvmode + "]", false);
                cUtilities.Log("TransactionReq.postype = [" + TransactionReq.postype + "]", false);
				cUtilities.Log("TransactionReq.firstname = [" + TransactionReq.firstname + "]", false);
				cUtilities.Log("TransactionReq.lastname = [" + TransactionReq.lastname + "]", false);
				cUtilities.Log("TransactionReq.address = [" + TransactionReq.address + "]", false);
				cUtilities.Log("TransactionReq.city = [" + TransactionReq.city + "]", false);
				cUtilities.Log("TransactionReq.state = [" + TransactionReq.state + "]", false);
				cUtilities.Log("TransactionReq.zip = [" + TransactionReq.zip + "]", false);
				cUtilities.Log("TransactionReq.country = [" + TransactionReq.country + "]", false);
				cUtilities.Log("TransactionReq.phone = [" + TransactionReq.phone + "]", false);
				cUtilities.Log("TransactionReq.email = [" + TransactionReq.email + "]", false);
				cUtilities.Log("TransactionReq.corporatecard = [" + TransactionReq.corporatecard + "]", false);
				cUtilities.Log("TransactionReq.po = [" + TransactionReq.po + "]", false);
				cUtilities.Log("TransactionReq.salestax = [" + TransactionReq.salestax + "]", false);
				cUtilities.Log("TransactionReq.salestaxtype = [" + TransactionReq.salestaxtype + "]", false);
				cUtilities.Log("TransactionReq.clerkname = [" + TransactionReq.clerkname + "]", false);
				cUtilities.Log("TransactionReq.deviceid = [" + TransactionReq.deviceid + "]", false);
				if (TransactionReq.industry_specifics != null)
				{
					foreach (string k in TransactionReq.industry_specifics.Keys)
					{
						cUtilities.Log("TransactionReq.industry_specifics[" + k + "] = [" + TransactionReq.industry_specifics[k] + "]", false);
					}
				}
			}
			else
			{
				cUtilities.Log("TransactionReq is null", false);
			}
		}

		/// <summary>
		/// Keyed counterpart for DeviceKeyedTransactionConfig, with lines prefixed
		/// TransactionKeyedCfg; a null config logs a single line.
		/// </summary>
		private void Log_KeyedTransactionCfg(DeviceKeyedTransactionConfig TransactionCfg)
		{
            if (TransactionCfg != null)
            {

                cUtilities.Log("TransactionKeyedCfg.cfg_tip = [" + TransactionCfg.cfg_tip + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_credit = [" + TransactionCfg.cfg_credit + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_gift = [" + TransactionCfg.cfg_gift + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_loyalty = [" + TransactionCfg.cfg_loyalty + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_surcharge = [" + TransactionCfg.cfg_surcharge + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_convenienceFee = [" + TransactionCfg.cfg_convenienceFee + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_totals = [" + TransactionCfg.cfg_totals + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_signature = [" + TransactionCfg.cfg_signature + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_receipt = [" + TransactionCfg.cfg_receipt + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_swipeReceiptThreshold = [" + TransactionCfg.cfg_swipeReceiptThreshold + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_requireEncryption = [" + TransactionCfg.cfg_requireEncryption + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_tip = [" + TransactionCfg.cfg_tip + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_cvv2prompt = [" + TransactionCfg.cfg_cvv2prompt + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_zipprompt = [" + TransactionCfg.cfg_zipprompt + "]", false);
                cUtilities.Log("TransactionKeyedCfg.cfg_addressprompt = [" + TransactionCfg.cfg_addressprompt + "]", false);
            }
            else
            {
                cUtilities.Log("TransactionCfg is null", false);
            }
        }
    }
}
