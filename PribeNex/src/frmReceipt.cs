/*
 * Shows the receipt for the most recent transaction, sizes the layout around it, and lets the user
 * email it, print it or close. OnEmbed fills the address boxes and the receipt list from shared
 * Global state and cConfiguration, and decides whether Print is shown. OnFontChange then widens
 * the workspace to the widest receipt line and sizes the input rows from the label font, and the
 * resize handler keeps the workspace centred. Close saves the checkbox and CC choices, sends a
 * pending file-processing reply, disconnects the device and returns to the previous embedded form.
 * Print, and Enter when Print is shown, finish by clicking Close so those steps still run.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace PribeNex
{
    public partial class frmReceipt : frmEmbeddableForm
    {
        public frmReceipt(cGlobal global)
        {
            // InitializeComponent must run first so the controls exist when Controls is handed to
            // the resizing setup.
            InitializeComponent();

            Global = global;
            Initialize_Form_Resizing_Controls(Controls);
            Install_SelectAll_Handlers();
        }

        private void frmReceipt_Resize(object sender, EventArgs e)
        {
            // Centres the workspace by giving the left spacer half the unused width. For example,
            // a client width of 778 and a workspace of 300 give 239, and integer division drops an
            // odd pixel.
            pnlLeft.Width = (ClientRectangle.Width - pnlWorkspace.Width) / 2;
            Resize_Form_Controls(false);
            OnFontChange();
        }

        public override void OnEmbed()
        {
            cUtilities.Log("frmReceipt.OnEmbed()");
            Global.disconnect_emv_device_for_SharedPinpadMode();
            txtTo.Text = Global.LastEmailAddress;
            // Cleared first so an earlier address doesn't survive. Then the user's cc_email wins,
            // the current site's email is the fallback, and otherwise the box stays empty.
            txtCC.Text = "";
            if ( !string.IsNullOrWhiteSpace(Global.UserSettings.cc_email) )
            {
                txtCC.Text = Global.UserSettings.cc_email;
            }
            else if ( Global.Current_Site != null && !string.IsNullOrWhiteSpace(Global.Current_Site.email) )
            {
                txtCC.Text = Global.Current_Site.email;
            }
            chkCC.Checked = cConfiguration.TaldeTo_SendCC;
            chkUseEmailClient.Checked = cConfiguration.TaldeTo_Use_EmailClient;

            lbxReceipt.Items.Clear();
            cUtilities.Log("Loading Receipt Lines");
            // A non-numeric MostRecentGateId becomes 0. An empty return string means success, and
            // the lines are then read from Global.ReceiptText. Any other string is the error text
            // shown to the user.
            string msg = Global.Load_Receipt_Lines(cUtilities.safe_str_to_int(Global.MostRecentGateId, 0));
            if (msg == string.Empty)
            {
                foreach (string line in Global.ReceiptText)
                {
                    lbxReceipt.Items.Add(line);
                }

                // Print shows at once when the configured copy count is positive. Otherwise the
                // printer type must validate. Unless IgnoreFileProcessingReceiptCounts is set,
                // xmllogon.print_copies or else XMLRequest.printcopies must also parse above zero.
                // For example, 0 configured copies, a valid printer and print_copies "2" leave
                // Print visible.
                btnPrint.Visible = cConfiguration.receiptprinter_numcopies > 0;
                if ( !btnPrint.Visible )
                {
                    btnPrint.Visible = cUtilities.validate_printer(cConfiguration.receiptprinter_type);
                    if ( btnPrint.Visible )
                    {
                        if ( !cConfiguration.IgnoreFileProcessingReceiptCounts )
                        {
                            if ( Global.xmllogon != null )
                            {
                                btnPrint.Visible = cUtilities.safe_str_to_int(Global.xmllogon.print_copies, 0) > 0;
                            }
                            if ( !btnPrint.Visible && Global.XMLRequest != null )
                            {
                                btnPrint.Visible = cUtilities.safe_str_to_int(Global.XMLRequest.printcopies, 0) > 0;
                            }
                            if ( !btnPrint.Visible )
                            {
                                cUtilities.Log("Print Button Disabled because neither xmllogon or xmlrequest provided a non-zero print copies value");
                            }
                        }
                        else
                        {
                            cUtilities.Log("Configured to ignore xmllogon and request receipt counts. Print Button remains active.");
                        }
                    }
                    else
                    {
                        cUtilities.Log("Print Button Disabled because Config Receipt Printer Name is not a valid printer");
                    }
                }
                else
                {
                    cUtilities.Log("Print Button Disabled because Config Receipt Printer Number of Copies is zero");
                }
            }
            else
            {
                cUtilities.Log("Error While Loading Receipt Lines : " + msg);
                FlatDialog.Announcement(msg, "Error Getting Receipt");
            }

            // Focus goes to the default action, the same choice the Enter key handler makes.
            if (btnPrint.Visible)
            {
                btnPrint.Focus();
            }
            else
            {
                btnClose.Focus();
            }

            // Runs last so the workspace width reflects the lines just loaded.
            OnFontChange();
        }

        public override void OnFontChange()
        {
            base.OnFontChange();

            float micronWidth;

            if (lbxReceipt.Items.Count > 0)
            {
                // The value 280 acts as a floor, so short receipts still get the default width.
                int maxWidth = 280;                                 // Widest receipt line

                foreach (string item in lbxReceipt.Items)
                {
                    int itemWidth = (int)MeasureText(lbxReceipt, item, lbxReceipt.Font).Width;
                    if (itemWidth > maxWidth)
                    {
                        maxWidth = itemWidth;
                    }
                }
                // MaximumSize is raised before Width because the designer caps the panel at 300,
                // which would otherwise clamp wider widths. For example, a widest line of 350
                // gives 370 for both.
                pnlWorkspace.MaximumSize = new System.Drawing.Size(maxWidth + 20, pnlWorkspace.MaximumSize.Height);
                pnlWorkspace.Width = maxWidth + 20;
            }
            else
            {
                // With no lines, both the cap and the width return to 300.
                pnlWorkspace.MaximumSize = new System.Drawing.Size(300, pnlWorkspace.MaximumSize.Height);
                pnlWorkspace.Width = pnlWorkspace.MaximumSize.Width;
            }

            // Recentres after the workspace width changed above.
            pnlLeft.Width = (ClientRectangle.Width - pnlWorkspace.Width) / 2;

            // micronWidth holds the measured height of one line of lblTo's font, and the rows are
            // sized in multiples of it. For example, a height of 15 gives rows of 35 and a button
            // row of 45.
            micronWidth = MeasureText(lblTo, "|", lblTo.Font).Height;
            pnlEmail.Height = (int)micronWidth * 2 + 5;
            pnlCC.Height = (int)micronWidth * 2 + 5;
            pnlCopyTo.Height = (int)micronWidth * 2 + 5; 
            pnlButtons.Height = (int)micronWidth * 3 + 0;
            // The prompt columns follow lblFrom's auto-sized width plus 10, so the To and From
            // text boxes line up.
            pnlToPrompt.Width = lblFrom.Width + 10;
            pnlCCPrompts.Width = lblFrom.Width + 10;
            pnlEmailClient.Width = lblFrom.Width + 10;
            // The bottom-docked input panel's height is this sum, with pnlEmail's height added
            // twice. The receipt panel fills whatever height of the workspace remains.
            pnlUserInput.Height = pnlEmail.Height +
                                  pnlCC.Height +
                                  pnlButtons.Height +
                                  pnlCopyTo.Height +
                                  pnlFooter.Height +
                                  pnlEmail.Height;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            cUtilities.Log("Close button clicked");
            // Clears the request, then saves the CC, email-client and CC-address choices back to
            // configuration so the next OnEmbed restores them.
            Global.XMLRequest = null;
            cConfiguration.TaldeTo_SendCC = chkCC.Checked;
            cConfiguration.TaldeTo_Use_EmailClient = chkUseEmailClient.Checked;
            cConfiguration.TaldeTo_CC_Address = txtCC.Text;
            // The reply goes out only for file processing with a logon and a pending answer.
            // XMLAnswer is then nulled, so the FormClosing handler's identical check does not send
            // it a second time.
            if (Global.Current_Trx_Is_FileProcessing && Global.xmllogon != null && Global.XMLAnswer != null)
            {
                cUtilities.Log("Answer File Dump");
                cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");
                cUtilities.Log(Global.XMLAnswer.ToXML(false,false));
                cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");
                Global.GenerateFileProcessingReply(Global.XMLAnswer, false);
                Global.XMLAnswer = null;
            }
            if (Global.MinimizeAfterReceipt)
            {
                // The flag is cleared before the check, so the minimise request applies only once.
                Global.MinimizeAfterReceipt = false;
                if (cUtilities.safe_str_to_bool(Global.xmllogon.autominimize))
                {
                    cUtilities.Log("Minimizing Form");
                    Global.MainForm.formsize_manager.Minimize(true);
                }
            }
            Global.disconnect_emv_device(false, false, false);
            cUtilities.Log("Coming from frmReceipt btnClose Click");
            // Returns the workspace to whichever form was embedded before the receipt.
            Global.ShowForm(cForms.frmWorkSpaceName, Global.Previous_Embedded_Form_Name);
        }

        private void frmReceipt_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Repeats the reply step for closes that bypass the Close button, and relies on
            // XMLAnswer being null when Close already sent it.
            Global.disconnect_emv_device(false, false, false);
            if (Global.Current_Trx_Is_FileProcessing && Global.xmllogon != null && Global.XMLAnswer != null)
            {
                cUtilities.Log("Answer File Dump");
                cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");
                cUtilities.Log(Global.XMLAnswer.ToXML(false,false));
                cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");
                Global.GenerateFileProcessingReply(Global.XMLAnswer, false);
                Global.XMLAnswer = null;
            }
        }

        private string UrlEncode(string str)
        {
            // Every '+' in the encoded result becomes %20, the form that mail clients read as a
            // space in a mailto URI.
            return TaldeTo.Utility.UrlEncode(str).Replace("+", "%20");
        }
        
        private void btnSend_Click(object sender, EventArgs e)
        {
            cUtilities.Log("Send Button Clicked");
            if (chkUseEmailClient.Checked)
            {
                // Builds a mailto URI of the form mailto:to?subject=...&cc=...&body=..., adding cc
                // only when the box is checked. Each receipt line is encoded with CRLF appended. A
                // non-numeric gate id gives "Receipt for Ticket# 0". Process.Start hands the URI
                // to the system's mailto handler.
                int gateId = cUtilities.safe_str_to_int(Global.MostRecentGateId, 0);
                string receiptText = "";
                string msgSubject = "mailto:" + UrlEncode(txtTo.Text);

                msgSubject += "?subject=" + UrlEncode("Receipt for Ticket# " + gateId.ToString());
                if (chkCC.Checked)
                {
                    msgSubject += "&cc=" + UrlEncode(txtCC.Text);
                }
                foreach (string line in Global.ReceiptText)
                {
                    receiptText += UrlEncode(line + "\r\n");
                }
                msgSubject += "&body=" + receiptText;
                System.Diagnostics.Process.Start(msgSubject);
            }
            else
            {
                // Gateway path: ccemail is always filled, but send_cc is set to "yes" only when
                // the box is checked.
                TaldeTo.Images.SendReceiptRequest req = new TaldeTo.Images.SendReceiptRequest();
                req.username = cConfiguration.TaldeTo_Gateway_Username;
                req.password = cConfiguration.TaldeTo_Gateway_Password;
                req.gateid = cUtilities.safe_str_to_int(Global.MostRecentGateId, 0);
                req.email = txtTo.Text;
                req.ccemail = txtCC.Text;
                if (chkCC.Checked)
                {
                    req.send_cc = "yes";
                }
                req.send_email = "Yes";

                // With a gate id of 0 or less no request is made and no message appears.
                if (req.gateid > 0)
                {
                    TaldeTo.Images images = new TaldeTo.Images()
                    {
                        transURL = cConfiguration.TaldeTo_Trans_URL,
                        statsURL = cConfiguration.TaldeTo_Stats_URL,
                        debug = true,
                        UsePreconfigProxy = cConfiguration.proxy_preconfig,
                        Proxy = Global.GetProxy()
                    };
                    TaldeTo.Images.SendReceiptReply ans = images.SendReceipt(req, 30);
                    // Success is a case-insensitive "SUCCESS" response. On failure the dialog
                    // falls back to generic text when the description or response is blank.
                    if (ans.response != null && ans.response.ToUpper() == "SUCCESS")
                    {
                        cUtilities.Log("Email Sent Successfully");
                        FlatDialog.Announcement("Email Sent Successfully", "Success");
                    }
                    else
                    {
                        cUtilities.Log("Email Failed : " + ans.response + " " + ans.description);
                        FlatDialog.Announcement((string.IsNullOrWhiteSpace(ans.description) ? "Email Sending Failed" : ans.description), (string.IsNullOrWhiteSpace(ans.response) ? "Error Sending Email" : ans.response));
                    }
                }
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            cUtilities.Log("Print Button Clicked");
            // Prints only when the printer type is non-blank and not "NONE" in any case. It then
            // clicks Close so the saving, reply and navigation steps run.
            if ( !string.IsNullOrWhiteSpace(cConfiguration.receiptprinter_type) && cConfiguration.receiptprinter_type.ToUpper() != "NONE" )
            {
                cUtilities.Log("Printing");
                Global.Print_Receipt();
                cUtilities.Log("Closing");
                btnClose.PerformClick();
            }
        }

        /// <summary>
        /// Wired to chkCC's Click event. It enables or greys out the CC box to match the checkbox.
        /// </summary>
        private void chkCC_CheckedChanged(object sender, EventArgs e)
        {
            if (chkCC.Checked)
            {
                txtCC.Enabled = true;
                txtCC.BackColor = System.Drawing.Color.White;
                txtCC.ForeColor = System.Drawing.Color.Black;         
            }
            else
            {
                txtCC.Enabled = false;
                txtCC.BackColor = System.Drawing.Color.Gainsboro;
                txtCC.ForeColor = System.Drawing.Color.DarkGray;
            }
        }

        private void frmReceipt_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so Enter from any control lands here. It triggers Print when
            // shown, otherwise Close.
            if ( e.KeyCode == Keys.Return )
            {
                if (btnPrint.Visible)
                {
                    btnPrint.PerformClick();
                }
                else
                {
                    btnClose.PerformClick();
                }
            }
        }
    }
}
