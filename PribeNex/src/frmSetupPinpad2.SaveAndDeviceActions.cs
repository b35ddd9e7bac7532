/*
 * Shows the chosen POSVPN pinpad definition, records which controls were edited, writes the form's
 * settings into cConfiguration, and connects, tests, resets or reboots the pinpad. Change handlers
 * add control names to ChangedFields. pinpad_config_changed and anything_changed read that list to
 * decide whether leaving the form prompts and whether btnSave_Click must rewrite the connection
 * settings and reconnect. Device actions take one of two routes. POSVPN connections send an
 * ElleLio request built from a "vpn|pinpad" combo value. Other connections go through
 * CreateNewHardwareClass, which fills connectReq and connects Global.hardware. Several of these
 * actions end by calling btnSave_Click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using NorlaZa;
using LanbeNix;
using System.Drawing;

namespace PribeNex
{
    public partial class frmSetupPinpad2 : frmEmbeddableForm
    {
		public void load_PinPadDefinition_Labels()
		{
		  //clear the labels
		  lblContactlessValue.Text = "";
		  // Not every value label is cleared here, so labels that are left out keep the text from
		  // the previous selection until a definition is found and they are overwritten.
		  lblCreditValue.Text = "";
		  lblPINDebitValue.Text = "";
		  lblCashbackValue.Text = "";
		  lblComfirmTotalsValue.Text = "";
		  lblGetSignatureValue.Text = "";
		  lblPinPadTypeViewValue.Text = "";
		  lblEMVEnabledValue.Text = "";
		  lblEMVOnRefund2.Text = "";
		  lblGiftCardsValue.Text = "";  
		  lblSurchargeValue.Text = "";
		  lblConvenienceFeeValue.Text = "";
		  lblReceiptValue.Text = "";
		  lblAddressPromptValue.Text = "";
		  lblZipPromptValue.Text = "";
		  lblCVV2PromptValue.Text = "";
		  lblEBTValue.Text = "";
		  lblFoodStampsValue.Text = "";
		  lblWICValue.Text = "";

		  //load labels from selected pinpad definition
		  VPNPinpad selectedPinPad = null;
		  
		  // When no definition is selected, the method stops after clearing, leaving the listed
		  // labels blank.
		  if (this.cmbPinPadDefinitions.SelectedIndex > -1)
		  {
			// The item's Value packs two ids as "vpnid|pinpadid". For example, "12|7" names VPN id
			// 12 and pinpad id 7.
			string vpnpinpadid = ( (cComboboxItem) this.cmbPinPadDefinitions.SelectedItem).Value;

			if (vpnpinpadid.Contains("|"))
			{
				string[] parsedids = vpnpinpadid.Split('|');
				// Split always yields at least two parts when a "|" is present, so this holds for
				// every value that passed the Contains check. For "12|" it gives ["12", ""], and
				// the pinpad id becomes empty.
				if (parsedids.Length > 1)
				{
					string vpn_id = parsedids[0];
					string pinpad_id = parsedids[1];

					//get the device
					string key = vpn_id;
					
					// The dictionary may be keyed by something other than the VPN id. In that case
					// the scan below picks the first list whose first pinpad carries this vpn_id
					// and uses that list's key. Lists that are null or empty are skipped.
					if (!Global.VPNIDPinPads.ContainsKey(key))
					{
						//we only have device sent as a key, sometimes the pinpad definition contains just the vpnid
						foreach (KeyValuePair<string, List<VPNPinpad>> kvp in Global.VPNIDPinPads)
						{ 
							if (kvp.Value != null)
							{ 
								if ((kvp.Value.Count > 0) && (kvp.Value[0].vpn_id == vpn_id))
								{
									key = kvp.Key;
									break;
								}
							}
						}

					}

					// This check fails when neither the direct key nor the scan found a list, and
					// the labels then stay as cleared above.
					if (Global.VPNIDPinPads.ContainsKey(key))
					{
						//find the pinpad with this vpn id and pinpad id
						foreach (VPNPinpad pinpad in Global.VPNIDPinPads[key])
						{
							// The loop does not break, so if more than one pinpad matches both
							// ids, the last match in the list is the one shown.
							if ( (pinpad.vpn_id == vpn_id) && (pinpad.id == pinpad_id) )
							{ 
								selectedPinPad = pinpad;
							}
						}

						if (selectedPinPad != null)
						{
							this.lblEMVEnabledValue.Text = selectedPinPad.cfg_emvEnabled;
							// These flags are stored as strings. They are shown through a bool
							// conversion as "True" or "False", with false passed as the second
							// argument.
							this.lblEMVOnRefund2.Text = cUtilities.safe_str_to_bool(selectedPinPad.cfg_emvRefundEnabled, false) ? "True" : "False";
							this.lblSwipeEnabledValue.Text = selectedPinPad.cfg_swipeEnabled;
							this.lblContactlessValue.Text = selectedPinPad.cfg_contactlessMode;
							this.lblCreditValue.Text = selectedPinPad.cfg_credit;
							this.lblPINDebitValue.Text = selectedPinPad.cfg_PINdebit;
							this.lblCashbackValue.Text = selectedPinPad.cfg_cashback;
							this.lblTipPromptValue.Text = selectedPinPad.cfg_tip;
							this.lblRequireEncryptionValue.Text = cUtilities.safe_str_to_bool(selectedPinPad.cfg_requireEncryption, false) ? "True" : "False";
							this.lblQuickChipValue.Text = cUtilities.safe_str_to_bool(selectedPinPad.cfg_quickchip, false) ? "True" : "False";
							this.lblComfirmTotalsValue.Text = selectedPinPad.cfg_totals;
							this.lblGetSignatureValue.Text = selectedPinPad.cfg_signature;
							// This hidden label holds the definition's DLLclass. btnSave_Click
							// later copies its text into cConfiguration.pinpad_type for POSVPN
							// connections, so it must be filled before saving.
							this.lblPinPadTypeViewValue.Text = selectedPinPad.DLLclass;
							this.lblGiftCardsValue.Text = selectedPinPad.cfg_gift;
							this.lblSurchargeValue.Text = selectedPinPad.cfg_surcharge;
							this.lblConvenienceFeeValue.Text = selectedPinPad.cfg_convenienceFee;
							// The receipt setting is a count, so "2" is shown as "2 Copies".
							this.lblReceiptValue.Text = selectedPinPad.cfg_receipt + " Copies";
							this.lblAddressPromptValue.Text = selectedPinPad.cfg_addressprompt;
							this.lblZipPromptValue.Text = selectedPinPad.cfg_zipprompt;
							this.lblCVV2PromptValue.Text = selectedPinPad.cfg_cvv2prompt;
							this.lblEBTValue.Text = selectedPinPad.cfg_ebt;
							this.lblFoodStampsValue.Text = selectedPinPad.cfg_foodstamps;
							this.lblWICValue.Text = selectedPinPad.cfg_wic;
							// A WIC value of "0", after trimming, is shown as a blank label rather
							// than a zero.
							if (this.lblWICValue.Text.Trim() == "0")
								this.lblWICValue.Text = "";

						}
					}

				}
			}
		  }
		}


		private void cmbPinPadDefinitions_SelectedIndexChanged(object sender, EventArgs e)
		{	
			// The handler acts only when the index really moved since the last handled change.
			// This avoids reloading labels when the event fires again with the same selection.
			if (this.cmbPinPadDefinitions.SelectedIndex != old_pinpaddefinition_index)
			{ 
				// During bulk loading the event is ignored and old_pinpaddefinition_index is not
				// updated. A later change to the same index is therefore still handled.
				if (this.loadingmode2)
					return;

				cUtilities.Log("frmSetupPinpad (start of cmbPinPadDefinitions_SelectedIndexChanged)");
				old_pinpaddefinition_index = this.cmbPinPadDefinitions.SelectedIndex;

				// The freeze and unfreeze calls are paired around the label reload so the many
				// Text assignments are applied as one layout pass. popFreezeLayout must run after
				// every pushFreezeLayout.
				pushFreezeLayout();
				this.load_PinPadDefinition_Labels();
				popFreezeLayout();

				cUtilities.Log("frmSetupPinpad (end of cmbPinPadDefinitions_SelectedIndexChanged)");

			}


		}


        /// <summary>
        /// Called before another form is embedded in place of this one. Returning false keeps this
        /// form; returning true lets the switch go ahead. With no recorded changes it returns true
        /// without asking.
        /// </summary>
        public override bool OnUnEmbed(string next_embedded_formname)
        {
			bool rt_value = true;
            if (anything_changed())
            {

				List<string> buttons = new List<string>();
				buttons.Add("Yes");
				buttons.Add("No");
                buttons.Add("Cancel");
				// The answer is the index of the chosen button: 0 is Yes, 1 is No, and anything
				// else, including Cancel, falls through to the last branch.
				int answer = FlatDialog.Choice("Save your changes?", buttons);
				if (answer == 0)
				{
					Global.Previous_Embedded_Form_Name = next_embedded_formname; //we need to know which of many previous forms we came from
					nextFormName = next_embedded_formname;
					// nextFormName is set before saving because btnSave_Click ends by showing that
					// form.
					btnSave_Click(btnSave, null);
					ChangedFields.Clear();
				}
				else if (answer == 1)
				{
					// On No the change list is not cleared, so the settings stay unsaved and a
					// later unembed will ask again.
					nextFormName = next_embedded_formname;
				}
				else
				{
					// Cancel returns false to keep this form embedded, and it points nextFormName
					// at the point-of-sale form for the next navigation.
					nextFormName = "FRMPOINTOFSALE";  //go back to point of sale next
					rt_value = false;
				}
            }
			return rt_value;

        }

		private bool pinpad_config_changed()
		{
			bool rt_value = false;

			// Only these control names count as pinpad connection changes. Edits to feature combos
			// such as cmbEMVEnabled make anything_changed true but not this method, so saving them
			// does not disconnect or reconnect the device.
			if (this.ChangedFields.Contains("cmbPinPadType") ||
				this.ChangedFields.Contains("cmbDevice") ||
				this.ChangedFields.Contains("txtPinPadConfigFile") || 
				this.ChangedFields.Contains("cmbPinPadConnection") ||
				this.ChangedFields.Contains("cmbPinPadComPort") ||
				this.ChangedFields.Contains("cmbPinPadBaudRate") ||
				this.ChangedFields.Contains("cmbPinPadDataBits") ||
				this.ChangedFields.Contains("cmbPinPadStopBits") ||
				this.ChangedFields.Contains("cmbPinPadParity") ||
				this.ChangedFields.Contains("txtUSBVendorID") ||
				this.ChangedFields.Contains("txtUSBProductID") ||
				this.ChangedFields.Contains("cmbUSBAutoDetect") ||
				this.ChangedFields.Contains("txtPinPadIPAddress") ||
				this.ChangedFields.Contains("txtPinPadIPPort") ||
				this.ChangedFields.Contains("chkSSL") ||
				this.ChangedFields.Contains("txtVPNUsername") ||
				this.ChangedFields.Contains("txtVPNPassword") ||
				this.ChangedFields.Contains("cmbVPNIDs") ||
				this.ChangedFields.Contains("cmbPinPadDefinitions") ||
				this.ChangedFields.Contains("cmbConnectionLifespan") ||
				ChangedFields.Contains("cmbEBT") ||
				ChangedFields.Contains("cmbFoodStamps") ||
				ChangedFields.Contains("cmbWIC")
				) 
				rt_value = true;

			return rt_value;
		}


        /// <summary>
        /// Shared by text controls. The sender's Name is recorded once, so ChangedFields never
        /// holds duplicates and its Count is the number of distinct edited controls.
        /// </summary>
        private void Text_Changed(object sender, EventArgs e)
        {
            string control_name = ((Control) sender).Name;

            if (!ChangedFields.Contains(control_name))
                ChangedFields.Add(control_name);
        }

		/// <summary>
		/// True as soon as any control has been recorded. Both a save and Cancel clear the list,
		/// which makes this false again.
		/// </summary>
		public bool anything_changed()
		{
			bool rt_value = false;
			if (ChangedFields.Count > 0)
				rt_value = true;

			return rt_value;
		}


		private void frmSetup_Resize(object sender, EventArgs e)
		{
			// The controls are resized before the buttons are placed, because the button positions
			// are read from the resized widths and right edges.
			Resize_Form_Controls(false);
			FixBottomButtons();
		}

        public override void OnFontChange()
        {
			base.OnFontChange();
			// A font change alters button sizes, so the chained positions are recomputed after the
			// base class applies the font.
			FixBottomButtons();
        }

        public void FixBottomButtons()
		{
			// Each button starts 3 pixels to the right of the control before it. For example, if
			// btnSave.Right is 100, btnComTest.Left becomes 103, and the chain continues from
			// btnComTest's new right edge.
			btnDeviceClear.Left = cmbDevice.Right + 3;

			btnComTest.Left = btnSave.Right + 3;
			btnReboot.Left = btnComTest.Right + 3;
			btnReset.Left = btnReboot.Right + 3;
			btnAutoRebootSettings.Left = btnReset.Right + 3;

            // Cancel is pinned to the footer's right edge with a 3 pixel margin. In a 500 pixel
            // wide footer, a 75 pixel button gets Left = 422.
            btnCancel.Left = this.pnlFooter.ClientSize.Width - (btnCancel.Width + 3);
		}

        /// <summary>
        /// Owner-draw handler that right-aligns combo item text. The items must be plain strings,
        /// because each one is cast to string before it is drawn.
        /// </summary>
        private void RightJustify_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index > -1)
            {
                string thistext = (string) ((ComboBox) sender).Items[e.Index];
                e.DrawBackground();
                Brush my_brush = Brushes.Black;
                SizeF textsize=new SizeF();

                textsize = e.Graphics.MeasureString(thistext, ((ComboBox) sender).Font);
                // The x position is the item's right edge minus the measured text width minus 2.
                // With Bounds.Right at 200 and a text width of 50, drawing starts at 148.
                e.Graphics.DrawString(thistext, e.Font, my_brush, e.Bounds.Right - (textsize.Width + 2), e.Bounds.Top);
            }

         
 

        }

        public string IniFile(string INIPath)
        {
            string the_inifile;

            // A value containing a drive colon or either slash is taken as a full path and used
            // unchanged. A bare file name such as "pinpad.ini" is joined directly to the
            // application base directory with no separator added.
            if ((INIPath.Contains(":")) || (INIPath.Contains(@"\")) || (INIPath.Contains("/")))
                the_inifile = INIPath; //If we are passed a true path, use it.
            else
                the_inifile = AppDomain.CurrentDomain.BaseDirectory + INIPath; //We are passed an Executable path.

            return the_inifile;
        }


        private void btnViewINI_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.txtPinPadConfigFile.Text))
            {
                // Process.Start returns without waiting for Notepad to close, so the reload on the
                // next line reads the file as it stands at that moment, not after the user's
                // edits.
                System.Diagnostics.Process.Start("notepad.exe", IniFile(this.txtPinPadConfigFile.Text));
                this.Load_PinPad_Values_From_INI(this.txtPinPadConfigFile.Text);
            }
                
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
			// This is computed from ChangedFields before anything is written, because the list is
			// cleared partway through the save but the reconnect step below still needs the
			// answer.
			bool pinpadChanged = this.pinpad_config_changed();
			//If the pinpad settings changed, or the connection is NONE or POSVPN, disconnect the pinpad first.
			if ((pinpadChanged) || (cConfiguration.pinpad_connection.ToUpper() == "NONE") || (cConfiguration.pinpad_connection.ToUpper() == "POSVPN"))
			{
                try
                {
                    // A failure to disconnect is only logged, so the save carries on.
                    Global.disconnect_emv_device(false, true, true);
                }
                catch (Exception errex)
                {
                    cUtilities.Log("Exception in btnSave_Click : Disconnecting EMV Defice : " + errex.Message);
                }
			}

			if (pinpadChanged)
			{
                try
                {
                    cConfiguration.pinpad_type = ((cComboboxItem)this.cmbPinPadType.SelectedItem).Value;
                    cConfiguration.emv_device_ini_filename = this.txtPinPadConfigFile.Text;
                    cConfiguration.pinpad_connection = ((cComboboxItem)this.cmbPinPadConnection.SelectedItem).Value;
                    cConfiguration.pinpad_device = ((cComboboxItem)this.cmbDevice.SelectedItem).Value;
                    cConfiguration.emv_device_comport = this.cmbPinPadComPort.Text.ToUpper();
                    cConfiguration.emv_connection_lifespan = this.cmbConnectionLifespan.Text;
                    cConfiguration.pinpad_baud = this.cmbPinPadBaudRate.Text;
                    cConfiguration.pinpad_databits = cUtilities.safe_str_to_int(this.cmbPinPadDataBits.Text, 8);
                    cConfiguration.pinpad_stopbits = cUtilities.safe_str_to_int(this.cmbPinPadStopBits.Text, 1);
                    // Convert.ToChar on a string requires exactly one character. Any other length
                    // throws, which the catch below logs and rethrows, aborting the save.
                    cConfiguration.pinpad_parity = Convert.ToChar(((cComboboxItem)this.cmbPinPadParity.SelectedItem).Value);
                    cConfiguration.usb_productid = this.txtUSBProductID.Text;
                    cConfiguration.usb_vendorid = this.txtUSBVendorID.Text;
                    // Casting a null SelectedItem to string gives null, which compares unequal to
                    // "Yes", so an empty combo saves false instead of throwing.
                    cConfiguration.usb_autodetect = ((string)this.cmbUSBAutoDetect.SelectedItem == "Yes");
                    cConfiguration.pinpad_ipaddress = this.txtPinPadIPAddress.Text;
                    cConfiguration.pinpad_ipport = this.txtPinPadIPPort.Text;
                    cConfiguration.pinpad_ssl = this.chkSSL.Checked;
                    cConfiguration.posvpn_username = this.txtVPNUsername.Text;
                    cConfiguration.posvpn_password = this.txtVPNPassword.Text;
					cConfiguration.cfg_ebt = ((cComboboxItem)this.cmbEBT.SelectedItem).Value;
					cConfiguration.cfg_foodstamps = ((string)this.cmbFoodStamps.SelectedItem == "Yes");
					cConfiguration.cfg_wic = ((string)this.cmbWIC.SelectedItem == "Yes");
					
					if (cConfiguration.pinpad_connection == "POSVPN")
					{
						//make sure pinpad_type is valid DLLclass
						//lbltype text is not visible but contains DLLClass
						cConfiguration.pinpad_type = lblPinPadTypeViewValue.Text;
					}

                    if (cmbVPNIDs.SelectedItem != null)
                    {
                        cConfiguration.posvpn_vpnid = ((cComboboxItem) this.cmbVPNIDs.SelectedItem).Value;
                    }
                    else
                    {
                        cConfiguration.posvpn_vpnid = "";
                    }
                    // The definition is reset to empty first, so a missing selection or a value
                    // without a "|" saves an empty definition. Only the pinpad id after the "|" is
                    // stored; the VPN id comes from cmbVPNIDs.
                    cConfiguration.posvpn_pinpaddefinition = "";
                    if (this.cmbPinPadDefinitions.SelectedIndex > -1)
                    {
                        string vpnpinpadid = ((cComboboxItem) this.cmbPinPadDefinitions.SelectedItem).Value;
                        //get the vpnid and pinpad id out of this value
                        if (vpnpinpadid.Contains("|"))
                        {
                            string[] parsedids = vpnpinpadid.Split('|');
                            if (parsedids.Length > 1)
                            {
                                cConfiguration.posvpn_pinpaddefinition = parsedids[1];
                            }
                        }
                    }
                
                }
                catch(Exception errex)
                {

                    cUtilities.Log("Exception in btnSave_Click : Block 1 : " + errex.Message);
                    // The exception is rethrown after logging, so a failure in any block ends the
                    // save before cConfiguration is saved to disk.
                    throw;
                }
			}

            try
            {			
			    // These feature settings are written on every save, whether or not the connection
			    // settings changed.
			    cConfiguration.emv_enabled = (string) cmbEMVEnabled.SelectedItem == "Yes";
			    cConfiguration.emv_on_refund = (string) cmbEMVOnRefund.SelectedItem == "Yes";
		        cConfiguration.swipe_enabled = (string) cmbSwipeEnabled.SelectedItem == "Yes";
		        cConfiguration.contactless_mode = (string) cmbContactless.SelectedItem;
		        cConfiguration.offer_cashback = (string) cmbCashback.SelectedItem == "Yes";
		        cConfiguration.accept_credit = (string) cmbCredit.SelectedItem == "Yes";
		        cConfiguration.pin_debit = (string) cmbPinDebit.SelectedItem == "Yes";
		        cConfiguration.tip_prompt = (string) cmbTipPrompt.SelectedItem == "Yes";
		        cConfiguration.confirm_totals = (string) cmbConfirmTotals.SelectedItem == "Yes";
		        cConfiguration.collect_signature = (string) cmbPinPadSignature.SelectedItem == "Yes";
		        cConfiguration.giftcards = (string) cmbGiftCards.SelectedItem == "Yes";
		        // The receipt setting stores the combo's index, not its text. With no selection it
		        // is -1.
		        cConfiguration.receipt = cmbReceipt.SelectedIndex;
				cConfiguration.address_prompt = (string) cmbAddressPrompt.SelectedItem == "Yes";
				cConfiguration.zip_prompt = (string) cmbZipPrompt.SelectedItem == "Yes";
				cConfiguration.cvv2_prompt = (string) cmbCVV2Prompt.SelectedItem == "Yes";
				cConfiguration.require_encryption = (string) cmbRequireEncryption.SelectedItem == "Yes";
				cConfiguration.quickchip = (string) cmbQuickChip.SelectedItem == "Yes";
				// The EBT, food stamps and WIC settings are written again here, so they are
				// updated even when pinpadChanged is false and the block above was skipped.
				cConfiguration.cfg_ebt = ((cComboboxItem)this.cmbEBT.SelectedItem).Value;
				cConfiguration.cfg_foodstamps = ((string)this.cmbFoodStamps.SelectedItem == "Yes");
				cConfiguration.cfg_wic = ((string)this.cmbWIC.SelectedItem == "Yes");
            }
            catch(Exception errex)
            {
                cUtilities.Log("Exception in btnSave_Click : Block 2 : " + errex.Message);
                throw;
            }

            try
            {
			    // The comparison ignores case. For example, a USB connection with the lifespan
			    // "Persistent" is stored as "Execution", so only TCPIP keeps a different lifespan.
			    if ((cConfiguration.pinpad_connection.ToUpper() != "TCPIP") && (cConfiguration.emv_connection_lifespan.ToUpper() != "EXECUTION"))
			    {
				    cConfiguration.emv_connection_lifespan = "Execution";  //only TCPIP can be persistent
			    }


                // Settings are saved before the reconnect attempt, so a failed connection does not
                // undo the save.
                cUtilities.Save();
            }
            catch (Exception errex)
            {

                cUtilities.Log("Exception in btnSave_Click : Block 3 : " + errex.Message);
                throw;
            }
            try
            { 
                // The change list is cleared right after the settings are saved, before the
                // reconnect attempt.
                if (ChangedFields != null)
                    ChangedFields.Clear();
            }
            catch (Exception errex)
            {

                cUtilities.Log("Exception in btnSave_Click : Block 4 : " + errex.Message);
                throw;
            }
            try
            { 

			    if (pinpadChanged)
			    {
                    // A reconnect happens only when connection settings changed and the new
                    // connection is a direct one. NONE and POSVPN never connect here.
                    if ((cConfiguration.pinpad_connection.ToUpper() != "NONE") && (cConfiguration.pinpad_connection.ToUpper() != "POSVPN"))
                    {
					    Global.connect_to_emv_device(false, true, true);
                    }
			    }
            }
            catch (Exception errex) 
            {
                // The user sees the connect error, and the exception is then rethrown to the
                // caller after the finally block runs.
                FlatDialog.Announcement("Unable to access the pinpad.  Pinpad configuration is invalid. " + errex.Message, "Error");
                throw;
            }
            finally
            {
                // After the lifespan rule above, only a TCPIP connection can have a lifespan other
                // than "Execution". This disconnect runs whether or not the connect step threw.
                if (cConfiguration.emv_connection_lifespan.ToUpper() != "EXECUTION")
                    Global.disconnect_emv_device(false, true, true);
            }

            try
			{
			    // Runs after the connection handling so the hardware configuration is built from
			    // the settings just saved.
			    Global.set_hardware_config(ePaymentMethod.CreditCard);
            }
            catch (Exception errex)
            {

                cUtilities.Log("Exception in btnSave_Click : Block 5 : " + errex.Message);
                throw;
            }

			// The swipe watchers are rebuilt on the point-of-sale form only if a capture object
			// exists and that form has already been created and stored.
			if (Global.capture != null)
			{
				if (Global.Instantiated_Forms.ContainsKey("FRMPOINTOFSALE")) 
				{
					frmPointOfSale pos = (frmPointOfSale)Global.Instantiated_Forms["FRMPOINTOFSALE"];
					if (pos != null)
                        Global.capture.Initialize_MagSwipe_Watchers(pos);
				}
			}

			// Navigation uses nextFormName, which OnUnEmbed may have set. A device action that
			// calls this method navigates the same way.
			Global.ShowForm((int)cGlobal.FormTypeEnum.NewConfiguration, nextFormName);
		}


        /// <summary>
        /// Builds connectReq from the selected connection type and connects Global.hardware. It
        /// returns Global.hardwareConnected after the attempt. Every exception is caught and
        /// announced, so callers get false instead of an exception.
        /// </summary>
        private bool CreateNewHardwareClass()
        {
            bool rt_value = false;

            try
            {
				// The configured EMV device is released before the form opens its own connection
				// with the edited values.
				Global.disconnect_emv_device(false, true, false);

                connectReq.configfile = this.txtPinPadConfigFile.Text;
				string pinpadConnectionType = ((cComboboxItem)cmbPinPadConnection.SelectedItem).Value;
                // The match ignores case. For a type not listed here, such as NONE or POSVPN,
                // connectReq keeps whatever fields the previous call left, apart from configfile.
                switch (pinpadConnectionType.ToUpper())
                {
                    case "INI":
                        // For INI connections every field except the config file is blanked or set
                        // to -1, with autodetect "Y", so the connection details come from the INI
                        // file.
                        this.connectReq.connectiontype = "";
                        this.connectReq.commport = "";
                        this.connectReq.baudrate = -1;
                        this.connectReq.databits = -1;
                        this.connectReq.stopbits = -1;
                        this.connectReq.parity = "";
                        this.connectReq.ip = "";
                        this.connectReq.port = -1;
                        this.connectReq.autodetect = "Y";
                        this.connectReq.productid = "";
                        this.connectReq.vendorid = "";
                        break;
                    case "SERIAL":
					    connectReq.connectiontype = pinpadConnectionType;
					    connectReq.commport = this.cmbPinPadComPort.Text;
					    // Text that cannot be read as a number is given 115200 as the second
					    // argument. Data bits and stop bits use 8 and 1 in the same way.
					    connectReq.baudrate = cUtilities.safe_str_to_int(this.cmbPinPadBaudRate.Text, 115200);
					    connectReq.databits = cUtilities.safe_str_to_int(this.cmbPinPadDataBits.Text, 8);
					    connectReq.stopbits = cUtilities.safe_str_to_int(this.cmbPinPadStopBits.Text, 1);
					    connectReq.parity = ((cComboboxItem)this.cmbPinPadParity.SelectedItem).Value;
					    connectReq.ip = "";
					    connectReq.port = -1;
					    connectReq.autodetect = "Y";
					    connectReq.productid = "";
					    connectReq.vendorid = "";
                        break;
                    case "USB":
					    connectReq.connectiontype = pinpadConnectionType;
					    connectReq.commport = "";
					    connectReq.baudrate = -1;
					    connectReq.databits = -1;
					    connectReq.stopbits = -1;
					    connectReq.parity = "";
					    connectReq.ip = "";
					    connectReq.port = -1;
					    connectReq.autodetect = ((string) this.cmbUSBAutoDetect.SelectedItem == "Yes") ? "Y" : "N" ;
					    connectReq.productid = this.txtUSBProductID.Text;
					    connectReq.vendorid = this.txtUSBVendorID.Text;
                        break;
                    case "TCPIP":
					    connectReq.connectiontype = pinpadConnectionType;
					    connectReq.commport = "";
					    connectReq.baudrate = -1;
					    connectReq.databits = -1;
					    connectReq.stopbits = -1;
					    connectReq.parity = "";
					    connectReq.ip = this.txtPinPadIPAddress.Text;
					    // An unreadable port is passed as -1, the same value the other connection
					    // types use for "no port".
					    connectReq.port = cUtilities.safe_str_to_int(this.txtPinPadIPPort.Text, -1);
					    connectReq.autodetect = "Y";
					    connectReq.productid = "";
					    connectReq.vendorid = "";
                        break;
                }


                try
                {
                    //Disconnect, and connect with the new settings.

                    if (Global.hardwareConnected)
                    {
                        // Any existing connection is closed and the flag reset before connecting,
                        // so the flag describes only the new attempt.
                        Global.hardware.Disconnect();
                        Global.hardwareConnected = false;
                    }
					connectReply = Global.hardware.Connect(connectReq);
					// The reply counts as connected only when its response equals "SUCCESS"
					// ignoring case. Any other response leaves the flag false.
					Global.hardwareConnected = (connectReply.response.ToUpper() == "SUCCESS");

					if (Global.hardwareConnected)
					{
						//If Connect succeeds, save both manufacturer and model
						Global.DeviceMake = connectReply.deviceMake;
						Global.DeviceModel = connectReply.deviceModel;
					}
                }
                catch (Exception ex)
                {
                    
                    // If Connect throws, the flag was already cleared above or was never set, so
                    // this method returns false.
                    cUtilities.Log("Exception During Initializing PinPad : " + ex.Message);
                    FlatDialog.Announcement("Unable to connect to the Pinpad:" + ex.Message, "Error");
                }

                // Read from the connection state after the inner catch, so it reflects only the
                // attempt just made.
                rt_value = Global.hardwareConnected;
            }
            catch (Exception ex)
            {

                cUtilities.Log("Exception Initializing PIN Pad : " + ex.Message);
                FlatDialog.Announcement("PIN Pad Error Detected: " + ex.Message, "Error");
            }
            return rt_value;


        }
  

        private void btnComTest_Click(object sender, EventArgs e)
        {
			// Pinpads configured by POSVPN (not actually Serial, USB, TCP/IP)


            if (((cComboboxItem)this.cmbPinPadConnection.SelectedItem).Value == "POSVPN")
            {
                // Credentials come from the typed username and password run through a Global
                // helper. The rest of the request is set up from cConfiguration and the proxy
                // settings before the test call.
                cPOSVPNCredentials posvpncred = Global.GetPOSVPNCredentialsPlus(this.txtVPNUsername.Text, this.txtVPNPassword.Text);
                ElleLio myPOSVPN = new ElleLio();
				myPOSVPN.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                DeviceConnectRequest DeviceRequest = new DeviceConnectRequest();
                DeviceRequest.vpn_username = posvpncred.Username;
                DeviceRequest.vpn_password = posvpncred.Password;
                myPOSVPN.Test = In_Test_Mode();
                myPOSVPN.VPNURLOverride = cConfiguration.posvpn_url;
                myPOSVPN.Debug = cConfiguration.TaldeTo_Debug;
                myPOSVPN.Proxy = Global.GetProxy();
				myPOSVPN.UsePreconfigProxy = false;
                if (this.cmbPinPadDefinitions.SelectedIndex > -1)
                {
                    // The definition value has the form "vpnid|pinpadid", and only the VPN id part
                    // is sent. DLLclass and port are derived from the item's display Text, not
                    // from its Value.
                    string vpnpinpadid = ((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Value;
						
                    //get the vpnid and pinpad id out of this value
                    if (vpnpinpadid.Contains("|"))
                    {
                        string[] parsedids = vpnpinpadid.Split('|');
                        if (parsedids.Length > 1)
                        {
                            DeviceRequest.vpn_id = parsedids[0];
                            DeviceRequest.DLLclass = Global.PinPadType2DLLClass(((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Text);
                            // Port text that Global.PinPadType2Port returns in a form that cannot
                            // be read as a number is sent as port 0.
                            DeviceRequest.port = cUtilities.safe_str_to_int(Global.PinPadType2Port(((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Text),0);
                            DeviceConnectTestReply results = myPOSVPN.ConnectTest(DeviceRequest, 0);
                            if (results != null)
                            {
                                FlatDialog.Announcement(results.description, results.response);
                                if (results.response.ToUpper() == "SUCCESS")
                                {
                                    Global.DeviceMake = results.devicemake;
                                    Global.DeviceModel = results.devicemodel;
									// A successful POSVPN test saves the whole form. This path has
									// no try block, so an exception rethrown by btnSave_Click
									// reaches the caller.
									btnSave_Click(btnSave, null);
                                }
                            }
                            else
                                FlatDialog.Announcement("POSVPN ConnectTest returned Null", "Error");

                        }
                        else
                            FlatDialog.Announcement("Selected Pinpad Device is Undefined", "Error");

                    }
                    else
                        FlatDialog.Announcement("Selected Pinpad Device is Invalid", "Error");
                }
                else
                    FlatDialog.Announcement("No VPN devices available", "Error");

                // The POSVPN branch always returns here, so the direct-hardware test below runs
                // only for other connection types.
                return;
            }

            try
            {
                Global.PinpadDLLsActive = true;
                // The DLL flag is set and the device combo refreshed before connecting, because
                // CreateNewHardwareClass reads the current combo selections.
                this.UpdateDeviceCombo();
                if(!(CreateNewHardwareClass()))
                {
                    // connectReply holds the reply from the most recent Connect call that
                    // returned, and its description explains the failure.
                    FlatDialog.Announcement("Error : " + connectReply.description, "Pinpad Connection Test Results");
                }
                else
                {
					FlatDialog.Announcement("Success!  New Setting Saved and Applied.", "Pinpad Connection Test Results");	
					// On success the settings are saved and applied. Any exception rethrown by the
					// save is caught below and shown under this dialog's title.
					btnSave_Click(btnSave, null);
                }
            }
            catch(Exception ex)
            {
                FlatDialog.Announcement(ex.Message, "Exception During Connection Test");
            }
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            if (((cComboboxItem)this.cmbPinPadConnection.SelectedItem).Value == "POSVPN")
            {
                cPOSVPNCredentials posvpncred = Global.GetPOSVPNCredentialsPlus(this.txtVPNUsername.Text, this.txtVPNPassword.Text);
                ElleLio myPOSVPN = new ElleLio();
				myPOSVPN.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                DeviceConnectRequest DeviceRequest = new DeviceConnectRequest();
                DeviceRequest.vpn_username = posvpncred.Username;
                DeviceRequest.vpn_password = posvpncred.Password;
                myPOSVPN.Test = In_Test_Mode();
                myPOSVPN.VPNURLOverride = cConfiguration.posvpn_url;
                myPOSVPN.Proxy = Global.GetProxy();
				myPOSVPN.UsePreconfigProxy = false;
                if (this.cmbPinPadDefinitions.SelectedIndex > -1)
                {
					string vpnpinpadid = ((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Value;
					//get the vpnid and pinpad id out of this value
					if (vpnpinpadid.Contains("|"))
					{
						string[] parsedids = vpnpinpadid.Split('|');
						if (parsedids.Length > 1)
						{
							DeviceRequest.vpn_id = parsedids[0];
							DeviceRequest.DLLclass = Global.PinPadType2DLLClass(((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Text);
							DeviceRequest.port = cUtilities.safe_str_to_int(Global.PinPadType2Port(((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Text), 0);
                            // Reset uses the same request built from the "vpnid|pinpadid" value as
                            // the connection test. The make and model are recorded only on
                            // success, but the reply is shown either way.
                            DeviceConnectReply results = myPOSVPN.Reset(DeviceRequest, 0);
                            if (results.response.ToUpper() == "SUCCESS")
                            {
                                Global.DeviceMake = results.deviceMake;
                                Global.DeviceModel = results.deviceModel;
                            }
							FlatDialog.Announcement(results.description, results.response);
						}
						else
							FlatDialog.Announcement("Selected Pinpad Device is Undefined", "Error");
					}
					else
						FlatDialog.Announcement("Selected Pinpad Device is Invalid", "Error");
				}
				else
					FlatDialog.Announcement("No VPN devices available", "Error");

                  

                // A POSVPN reset does not call btnSave_Click, so the form's settings stay unsaved
                // after it.
                return;
            }

            try
            {
                Global.PinpadDLLsActive = true;
                this.UpdateDeviceCombo();
                // A direct reset first needs a fresh connection with the form's current settings.
                // If that fails, Reset is not called.
                if (!(CreateNewHardwareClass()))
                {
                    FlatDialog.Announcement("Error : " + connectReply.description, "Pinpad Failed To Connection");
                }
                else
                {

                    // The reset reply carries the device make and model, which replace the global
                    // values only when the response is "SUCCESS".
                    DeviceResetReply results = Global.hardware.Reset();

                    if (results.response.ToUpper() == "SUCCESS")
                    {
                        Global.DeviceMake = results.devicemake;
                        Global.DeviceModel = results.devicemodel;
                        FlatDialog.Announcement(results.description, results.response);
                        btnSave_Click(btnSave, null);
                    }
                    else
						FlatDialog.Announcement("Error : " + results.description, results.response);
				}
            }
            catch(Exception ex)
            {
                FlatDialog.Announcement(ex.Message, "Exception During Reset");
            }
        }

        private void btnReboot_Click(object sender, EventArgs e)
        {
            if (((cComboboxItem)this.cmbPinPadConnection.SelectedItem).Value == "POSVPN")
            {
                cPOSVPNCredentials posvpncred = Global.GetPOSVPNCredentialsPlus(this.txtVPNUsername.Text, this.txtVPNPassword.Text);
                ElleLio myPOSVPN = new ElleLio();
				myPOSVPN.IllegalCharacters = cConfiguration.posvpn_illegalcharacters;
                DeviceConnectRequest DeviceRequest = new DeviceConnectRequest();
                DeviceRequest.vpn_username = posvpncred.Username;
                DeviceRequest.vpn_password = posvpncred.Password;
                myPOSVPN.Test = In_Test_Mode();
                myPOSVPN.VPNURLOverride = cConfiguration.posvpn_url;
                myPOSVPN.Proxy = Global.GetProxy();
				myPOSVPN.UsePreconfigProxy = false;
                if (this.cmbPinPadDefinitions.SelectedIndex > -1)
                {
					string vpnpinpadid = ((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Value;
					//get the vpnid and pinpad id out of this value
					if (vpnpinpadid.Contains("|"))
					{
						string[] parsedids = vpnpinpadid.Split('|');
						if (parsedids.Length > 1)
						{
							DeviceRequest.vpn_id = parsedids[0];
							DeviceRequest.DLLclass = Global.PinPadType2DLLClass(((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Text);
							DeviceRequest.port = cUtilities.safe_str_to_int(Global.PinPadType2Port(((cComboboxItem)this.cmbPinPadDefinitions.SelectedItem).Text), 0);
							// Reboot uses the same request built from the definition value as the
							// connection test and reset.
							DeviceConnectReply results = myPOSVPN.Reboot(DeviceRequest, 0);
                            if (results.response.ToUpper() == "SUCCESS")
                            {
                                Global.DeviceMake = results.deviceMake;
                                Global.DeviceModel = results.deviceModel;
                                // The reboot time is recorded only for a successful reply and
                                // saved at once through SaveWithoutBackup, separately from the
                                // form's save.
                                cConfiguration.LastPinpadReboot = DateTime.Now;
                                cUtilities.SaveWithoutBackup();
                            }

							FlatDialog.Announcement(results.description, results.response);
						}
						else
							FlatDialog.Announcement("Selected Pinpad Device is Undefined", "Error");
					}
					else
						FlatDialog.Announcement("Selected Pinpad Device is Invalid", "Error");
				}
				else
					FlatDialog.Announcement("No VPN devices available", "Error");



                // The POSVPN reboot path ends here without calling btnSave_Click. Other form edits
                // stay unsaved.
                return;
            }

            try
            {
                Global.PinpadDLLsActive = true;
                this.UpdateDeviceCombo();
                if (!(CreateNewHardwareClass()))
                {
                    FlatDialog.Announcement("Error : " + connectReply.description, "Pinpad Failed To Connection");
                }
                else
                {

                    // Reached only after CreateNewHardwareClass connected the device with the
                    // form's current settings.
                    DeviceRebootReply results = Global.hardware.Reboot();
                    if(results.response.ToUpper() == "SUCCESS")
                    {
                        Global.DeviceMake = results.devicemake;
                        Global.DeviceModel = results.devicemodel;
                        cConfiguration.LastPinpadReboot = DateTime.Now;
                        // The reboot time is saved first. btnSave_Click then saves the full form
                        // and navigates away.
                        cUtilities.SaveWithoutBackup();
                        FlatDialog.Announcement(results.description, results.response);
						btnSave_Click(btnSave, null);
                    }
                    else
                        FlatDialog.Announcement("Error : " + results.description, results.response);
                }
            }
            catch(Exception ex)
            {
                FlatDialog.Announcement(ex.Message, "Exception During Reset");
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clearing the list discards the pending edits, so leaving the form afterwards does
            // not prompt to save.
            ChangedFields.Clear();
            Global.ShowForm((int)cGlobal.FormTypeEnum.Setup, nextFormName);
        }

        private void IndexChanged(object sender, EventArgs e)
        {
            // Handler for selection changes. It records the control name once, like Text_Changed,
            // so edits from combos and text boxes go into the same list.
            string control_name = ((Control)(sender)).Name;

            if (!ChangedFields.Contains(control_name))
                ChangedFields.Add(control_name);
        }

		private void IndexChangedPlus(object sender, EventArgs e)
		{
			// Delegates straight to IndexChanged, so selections wired to this handler are recorded
			// in the same way.
			IndexChanged(sender, e);
		}        

    }
}
