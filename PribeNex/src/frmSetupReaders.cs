/*
 * Lets the user pick the mag-swipe and check-reader (MICR) devices and the check reader's serial
 * settings, and read or change the speed of an Augusta card reader. OnEmbed copies the values from
 * cConfiguration into the combo boxes, and btnSave_Click writes them back and saves them. The
 * change handlers record edited control names in ChangedFields, and OnUnEmbed checks that list
 * before leaving the form. Augusta speed changes go straight to the device through HALInterface
 * when a speed button is clicked, so they take effect without saving. Each device call connects,
 * waits DelaySpeed, sends a command, retries once and then disconnects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using NorlaZa;
using Augusta;

namespace PribeNex
{
    public partial class frmSetupReaders : frmEmbeddableForm
    {
        /// <summary>
        /// Holds the Name of each control edited since the last load, save or cancel, each name
        /// once; a non-empty list is what makes anything_changed return true.
        /// </summary>
        private List<string> ChangedFields = new List<string>();
        /// <summary>
        /// The form shown after Save or Cancel; OnUnEmbed overwrites it with the form the user is
        /// moving to.
        /// </summary>
        public string nextFormName = "FRMPOINTOFSALE";
        /// <summary>
        /// Milliseconds slept before each command sent to the Augusta, including before each retry.
        /// </summary>
        public int DelaySpeed = 100;

        public frmSetupReaders(cGlobal global)
        {
            InitializeComponent();

            Global = global;

            Initialize_Form_Resizing_Controls(this.Controls);
            Install_SelectAll_Handlers();

            // Fills the port list with COM1 through COM256, so i = 0 gives "COM1" and i = 255
            // gives "COM256".
            cmbCheckReaderComPort.Items.Clear();
            for (int i = 0; i < 256; i++)
            {
                string strComPort = "COM" + (i + 1).ToString();
                cmbCheckReaderComPort.Items.Add(strComPort);
            }

            cmbCheckReaderParity.Items.Clear();
            // Each parity entry pairs a display name with a one-letter value; btnSave_Click turns
            // the selected value into the char stored in checkreader_parity.
            cmbCheckReaderParity.Items.Add(new cComboboxItem("None", "N"));
            cmbCheckReaderParity.Items.Add(new cComboboxItem("Even", "E"));
            cmbCheckReaderParity.Items.Add(new cComboboxItem("Odd", "O"));

            SetupScrollBars(tabControls, pnlLocalCheckReaderSettings, 10, 10);
        }

        public bool In_Test_Mode()
        {
            // Compares the lower-cased transaction URL with two test host names, so differences in
            // letter case don't matter.
            return cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test.taldeto.com")
                || cConfiguration.TaldeTo_Trans_URL.ToLower().Contains("test2.taldeto.com");
        }

        public override void OnEmbed()
        {
            base.OnEmbed();

            try
            {
                // The tab control stays hidden while the combos are filled and is shown again in
                // the finally block, even if loading throws.
                pushFreezeLayout();

                tabControls.Visible = false;

                // Each helper selects the item whose text matches the stored setting and falls
                // back to the given index otherwise; for example, a stored baud that isn't in the
                // list selects "9600".
                cUtilities.ComboBox_Select_By_DisplayText(cmbMagSwipeType, cConfiguration.magswipe_type, 0);
                cUtilities.ComboBox_Select_By_DisplayText(cmbMicrType, cConfiguration.checkreader_type, 0);

                cUtilities.ComboBox_Select_By_DisplayText(cmbCheckReaderComPort, cConfiguration.checkreader_port, 0);
                cUtilities.ComboBox_Select_By_DisplayText(cmbCheckReaderBaudRate, cConfiguration.checkreader_baud, cmbCheckReaderBaudRate.Items.IndexOf("9600"));
                cUtilities.ComboBox_Select_By_DisplayText(cmbCheckReaderDataBits, cConfiguration.checkreader_databits.ToString(), cmbCheckReaderDataBits.Items.IndexOf("8"));
                cUtilities.ComboBox_Select_By_DisplayText(cmbCheckReaderStopBits, cConfiguration.checkreader_stopbits.ToString(), cmbCheckReaderStopBits.Items.IndexOf("1"));
                // Parity is matched on the item's value, not its display text, so a stored 'E'
                // selects "Even".
                cUtilities.ComboBox_Select_By_Value(cmbCheckReaderParity, Convert.ToString(cConfiguration.checkreader_parity), 0);

                // The Augusta speed is read from the device only when the stored mag-swipe type
                // contains "AUGUSTA", ignoring case.
                if (cConfiguration.magswipe_type.ToUpper().Contains("AUGUSTA"))
                {
                    GetAugustaSpeed();
                }
                // Setting the combos above can fire change handlers that add names to
                // ChangedFields, so the list is cleared here to keep loaded values from counting
                // as user edits.
                ChangedFields.Clear();
                cmbMagSwipeType.Focus();
            }
            finally
            {
                tabControls.Visible = true;

                popFreezeLayout();
            }
        }

        public override bool OnUnEmbed(string next_embedded_formname)
        {
            bool result_allow_unembed = true;

            // With nothing changed, the form can always be left without asking.
            if (anything_changed())
            {
                List<string> buttonList = new List<string>() { "Yes", "No", "Cancel" };

                // Choice returns the index of the pressed button: 0 is Yes, 1 is No, and any other
                // value is treated as Cancel.
                switch (FlatDialog.Choice("Save your changes?", buttonList, "Confirmation", 0, 0, 0))
                {
                    case 0: // yes
                        Global.Previous_Embedded_Form_Name = next_embedded_formname;
                        nextFormName = next_embedded_formname;
                        // Saving also navigates, because btnSave_Click ends by showing
                        // nextFormName, which was just set to the requested form.
                        btnSave_Click(btnSave, null);
                        ChangedFields.Clear();
                        break;
                    case 1: // no
                        nextFormName = next_embedded_formname;
                        break;
                    default: // cancel
                        // Cancel keeps the user on this form by returning false and resets the
                        // next form to the point of sale.
                        nextFormName = "FRMPOINTOFSALE";
                        result_allow_unembed = false;
                        break;
                }
            }
            return result_allow_unembed;
        }

        private void Text_Changed(object sender, EventArgs e)
        {
            // Text_Changed and IndexChanged do the same thing: they add the sender's control name
            // to ChangedFields unless it is already there.
            string field_name = ((Control)sender).Name;
            Control ctl = (Control)sender;

            if (!ChangedFields.Contains(field_name))
            {
                ChangedFields.Add(field_name);
            }
        }

        private void cmbMagSwipeType_SelectedIndexChanged(object sender, EventArgs e)
        {
            pushFreezeLayout();

            // The speed controls are shown for any type whose upper-cased text contains "AUGUST",
            // and the device is queried each time such a type is picked.
            if (cmbMagSwipeType.Text.ToUpper().Contains("AUGUST"))
            {
                GetAugustaSpeed();
                lblAugustaSpeed.Visible = tabAugustaSpeed.Visible = true;
            }
            else
            {
                lblAugustaSpeed.Visible = tabAugustaSpeed.Visible = false;
            }

            popFreezeLayout();
        }

        public bool anything_changed()
        {
            return ChangedFields.Count > 0;
        }

        private void frmSetup_Resize(object sender, EventArgs e)
        {
            pushFreezeLayout();

            Resize_Form_Controls(false);

            popFreezeLayout();
        }

        private void RightJustify_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index is -1 when there is no item to draw, and then nothing is painted.
            if (e.Index > -1)
            {
                var text = (string)((ComboBox)sender).Items[e.Index];
                e.DrawBackground();
                Brush aBrush = Brushes.Black;
                // Right-aligns the text two pixels inside the item; for example, with bounds
                // ending at x = 200 and text 40 wide, drawing starts at x = 158.
                var textSize = e.Graphics.MeasureString(text, ((ComboBox)sender).Font);
                e.Graphics.DrawString(text,
                   e.Font,
                   aBrush,
                   e.Bounds.Right - (textSize.Width + 2),
                   e.Bounds.Top);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {

            try
            {
                // Each block logs its exception with a block label and rethrows it, so a failure
                // stops the save before later blocks and before navigation.
                cConfiguration.magswipe_type = (string)cmbMagSwipeType.SelectedItem;
                cConfiguration.checkreader_type = (string)cmbMicrType.SelectedItem;

                cConfiguration.checkreader_port = (string)cmbCheckReaderComPort.SelectedItem;
                cConfiguration.checkreader_baud = (string)cmbCheckReaderBaudRate.SelectedItem;
                // Data bits and stop bits fall back to 8 and 1 when the selected text isn't a
                // valid integer.
                cConfiguration.checkreader_databits = cUtilities.safe_str_to_int((string)cmbCheckReaderDataBits.SelectedItem, 8);
                cConfiguration.checkreader_stopbits = cUtilities.safe_str_to_int((string)cmbCheckReaderStopBits.SelectedItem, 1);
                // Throws if no parity item is selected, because the cast result is null; the catch
                // logs it and rethrows.
                cConfiguration.checkreader_parity = Convert.ToChar(((cComboboxItem)cmbCheckReaderParity.SelectedItem).Value);
            }
            catch (Exception e1)
            {
                cUtilities.Log("Exception in btnSave_Click : " + e1.Message, false, false);
                throw;
            }

            try
            {
                cUtilities.Save("", false);
            }
            catch (Exception e2)
            {
                cUtilities.Log("Exception in btnSave_Click : Block 2 : " + e2.Message, false, false);
                throw;
            }

            try
            {
                if (ChangedFields != null)
                {
                    ChangedFields.Clear();
                }
            }
            catch (Exception e3)
            {
                cUtilities.Log("Exception in btnSave_Click : Block 3 : " + e3.Message, false, false);
                throw;
            }

            // The point-of-sale form's mag-swipe watchers are re-initialized only when a capture
            // object exists and that form has already been instantiated and is not null.
            if (Global.capture != null && Global.Instantiated_Forms.ContainsKey("FRMPOINTOFSALE"))
            {
                frmPointOfSale fpos = (frmPointOfSale)Global.Instantiated_Forms["FRMPOINTOFSALE"];
                if (fpos != null)
                {
                    Global.capture.Initialize_MagSwipe_Watchers(fpos, false);
                }
            }

            Global.ShowForm(55, nextFormName);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel discards the record of edits without restoring the combos; the next OnEmbed
            // reloads them from cConfiguration.
            ChangedFields.Clear();
            Global.ShowForm(56, nextFormName);
        }

        private void IndexChanged(object sender, EventArgs e)
        {
            string field_name = ((Control)sender).Name;
            Control ctl = (Control)sender;

            if (!ChangedFields.Contains(field_name))
            {
                ChangedFields.Add(field_name);
            }
        }

        private void cmbMicrType_SelectedIndexChanged(object sender, EventArgs e)
        {
            pushFreezeLayout();

            // The serial settings panel and its label are shown only when the MICR type reads
            // exactly "USB SERIAL MICR", ignoring case.
            pnlLocalCheckReaderSettings.Visible = lblCheckReaderSettings.Visible = (cmbMicrType.Text.ToUpper() == "USB SERIAL MICR");

            IndexChanged(sender, e);

            popFreezeLayout();
        }

        private void SelectAButton(Button btn, bool selected)
        {
            if (selected)
            {
                cTransTypeButton.Paint_Selected(btn);
            }
            else
            {
                cTransTypeButton.Paint_UnSelected(btn);
            }
        }

        /// <summary>
        /// Marks only the button whose number matches as selected; a speed of -1, or any value
        /// outside 1 to 5, leaves all five unselected.
        /// </summary>
        private void SelectAugustaSpeedButton(int buttonNumber)
        {
            pushFreezeLayout();
            SelectAButton(btnAugustaSpeed1, buttonNumber == 1);
            SelectAButton(btnAugustaSpeed2, buttonNumber == 2);
            SelectAButton(btnAugustaSpeed3, buttonNumber == 3);
            SelectAButton(btnAugustaSpeed4, buttonNumber == 4);
            SelectAButton(btnAugustaSpeed5, buttonNumber == 5);
            popFreezeLayout();
        }

        private void SetAugustaSpeed(int speed)
        {
            // Any result other than "OK" is shown in red and the device is not read back, so the
            // buttons keep their previous selection.
            string strResult = Augusta_SetSpeed(speed);
            if (strResult != "OK")
            {
                lblAugustaSpeedHelp.Text = strResult;
                lblAugustaSpeedHelp.ForeColor = Color.Red;
                return;
            }
            GetAugustaSpeed();
        }

        private void GetAugustaSpeed()
        {
            // -1 means the speed could not be read; the buttons are still repainted, which clears
            // every selection.
            int speed = Augusta_GetSpeed();
            if (speed == -1)
            {
                lblAugustaSpeedHelp.Text = "Cannot retrieve the current speed of the Augusta";
                lblAugustaSpeedHelp.ForeColor = Color.Red;
            }
            else
            {
                lblAugustaSpeedHelp.Text = "If inserting cards causes processing errors, try a slower speed";
                lblAugustaSpeedHelp.ForeColor = SystemColors.ControlText;
            }
            SelectAugustaSpeedButton(speed);
        }

        /// <summary>
        /// Each speed button writes its speed to the device at once and then records its own name
        /// as a change, so leaving the form prompts to save.
        /// </summary>
        private void btnAugustaSpeed1_Click(object sender, EventArgs e)
        {
            SetAugustaSpeed(1);
            Text_Changed(sender, null);
        }

        private void btnAugustaSpeed2_Click(object sender, EventArgs e)
        {
            SetAugustaSpeed(2);
            Text_Changed(sender, null);
        }

        private void btnAugustaSpeed3_Click(object sender, EventArgs e)
        {
            SetAugustaSpeed(3);
            Text_Changed(sender, null);
        }

        private void btnAugustaSpeed4_Click(object sender, EventArgs e)
        {
            SetAugustaSpeed(4);
            Text_Changed(sender, null);
        }

        private void btnAugustaSpeed5_Click(object sender, EventArgs e)
        {
            SetAugustaSpeed(5);
            Text_Changed(sender, null);
        }

        private int Augusta_GetSpeed()
        {
            int iSpeed = -1;
            var hal = new HALInterface();
            try
            {
                var cRequest = new DeviceConnectRequest();
                var cReply = new DeviceConnectReply();
                // Connection counts as successful when the response contains "SUCCESS" in any
                // letter case.
                if (hal.DeviceConnect(cRequest, null).response.ToUpper().IndexOf("SUCCESS") > -1)
                {
                    var sCommand = string.Empty;
                    var sReply = string.Empty;
                    sCommand = "5212";
                    System.Threading.Thread.Sleep(DelaySpeed);
                    sReply = hal.SendCommandPassthrough(sCommand);
                    // If the first reply is exactly "06", the same command is sent once more; if
                    // the reply still lacks the expected marker, it is sent a final time.
                    if (sReply == "06")
                    {
                        System.Threading.Thread.Sleep(DelaySpeed);
                        sReply = hal.SendCommandPassthrough(sCommand);
                    }
                    if (sReply.IndexOf("12013") == -1)
                    {
                        System.Threading.Thread.Sleep(DelaySpeed);
                        sReply = hal.SendCommandPassthrough(sCommand);
                    }
                    if (sReply.IndexOf("12013") > -1)
                    {
                        // Parses the character at index 5 of the reply; the leading "0" means a
                        // reply character '3' becomes "03" and so 3. A reply shorter than six
                        // characters throws, and the catch shows the message and returns -1.
                        iSpeed = Convert.ToInt32("0" + sReply.Substring(5, 1));
                    }
                }
                hal.DeviceDisconnect();
            }
            catch (Exception e)
            {
                // Any exception here is shown in a dialog rather than passed on, so callers see
                // only the -1 result.
                FlatDialog.Announcement(e.Message, "Connection Exception");
            }
            finally
            {
                hal = null;
            }
            return iSpeed;
        }

        private string Augusta_SetSpeed(int iSpeed)
        {
            string sResult = "OK";
            var hal = new HALInterface();
            try
            {
                // Clamps the speed to 1 through 5, so 0 becomes 1 and 7 becomes 5.
                if (iSpeed < 1) iSpeed = 1;
                if (iSpeed > 5) iSpeed = 5;
                var cRequest = new DeviceConnectRequest();
                var cReply = new DeviceConnectReply();
                if (hal.DeviceConnect(cRequest, null).response.ToUpper().IndexOf("SUCCESS") > -1)
                {
                    System.Threading.Thread.Sleep(DelaySpeed);
                    // The speed digit is appended to a fixed command prefix, so speed 3 gives
                    // "53120133".
                    string sCommand = "5312013" + iSpeed.ToString().Replace(" ", "");
                    int iResult = hal.SendCommand2(sCommand);
                    // SendCommand2 returning 0 is treated as success; any other value gets one
                    // retry after another delay.
                    if (iResult != 0)
                    {
                        System.Threading.Thread.Sleep(DelaySpeed);
                        iResult = hal.SendCommand2(sCommand);
                    }
                    if (iResult != 0)
                    {
                        sResult = "Cannot set Augusta Speed";
                    }
                }
                else
                {
                    sResult = "Cannot connect to Augusta";
                }
                hal.DeviceDisconnect();
            }
            catch (Exception e)
            {
                // An exception gives the same result as a failed connection, and the message is
                // also shown in a dialog.
                sResult = "Cannot connect to Augusta";
                FlatDialog.Announcement(e.Message, "Connection Exception");
            }
            finally
            {
                hal = null;
            }
            return sResult;
        }
    }
}
