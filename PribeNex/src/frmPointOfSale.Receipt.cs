/*
 * Decides after a transaction whether to print a receipt, show the receipt form or do nothing, and
 * adds two small helpers for showing errors and naming the payment method. Handle_Receipt_Printing
 * first logs the print-related settings, then branches on Global.Current_Trx_Is_FileProcessing.
 * For file processing it builds an answer from whichever reply is present, passes it to
 * Global.GenerateFileProcessingReply, and then prints without a screen, opens the receipt form, or
 * does neither. It may then reboot the pinpad and schedule shutdown. Otherwise autoprint prints
 * directly and the receipt form is the fallback. All shared state lives in Global and
 * cConfiguration.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VeldaTo;
using TaldeTo;
using static TaldeTo.Transact;
using NorlaZa;
using ObviRio;
using cXMLAnswer = VeldaTo.cXMLAnswer;

namespace PribeNex
{
    public partial class frmPointOfSale : frmEmbeddableForm
    {
        #region Receipt Printing
        /// <summary>
        /// Takes either the process-transaction pair or the device pair; the device pair is used
        /// only when ptReply is null.
        /// </summary>
        private void Handle_Receipt_Printing(ProcessTransactionRequest ptReq, ProcessTransactionReply ptReply, DeviceTransactionRequest dvReq, DeviceTransactionReply dvReply)
        {
            // Builds an audit block of every setting that steers the branches below, so the log
            // shows why a receipt was or was not printed.
            var receiptPrintingSummary = "Receipt Printing Settings Audit" + "\r\n";
            
            receiptPrintingSummary +=
                "Config AutoPrint       : " + cConfiguration.autoprint + "\r\n" +
                "XmlLogon Print_Copies  : " + (Global.xmllogon        == null ? "N/A" : Global.xmllogon.print_copies.ToString()) + "\r\n" + 
                "XMLRequest PrintCopies : " + (Global.XMLRequest      == null ? "N/A" : Global.XMLRequest.printcopies.ToString()) + "\r\n" + 
                "Config Ignore Rcpt Cnt : " + cConfiguration.IgnoreFileProcessingReceiptCounts + "\r\n" +
                "Gate Id                : " + Global.MostRecentGateId.ToString() + "\r\n";

            // The null checks above protect only this log text.
            cUtilities.Log("\r\n" + receiptPrintingSummary + "\r\n");

            if(Global.Current_Trx_Is_FileProcessing)
            {
                if(Global.xmllogon.Exists)
                {
                    bool ProceedForFileProcessing = false;
                        
                    // Any one condition is enough; unparsable or empty copy counts become 0. For
                    // example, autoprint false and print_copies "2" gives 2 > 0, so processing
                    // proceeds.
                    if(cConfiguration.autoprint
                        || (cUtilities.safe_str_to_int(Global.xmllogon.print_copies, 0) > 0)
                        || (cUtilities.safe_str_to_int(Global.XMLRequest.printcopies, 0) > 0)
                        || cConfiguration.IgnoreFileProcessingReceiptCounts
                        )
                    {
                        ProceedForFileProcessing = true;
                    }

                    //Check to see if we need to overwrite the autominimize flag first
                    if(cConfiguration.IgnoreFileProcessingAutoMinimize)
                        Global.MinimizeAfterReceipt = cConfiguration.IgnoreFileProcessingAutoMinimizeOverwriteValue;
                    else
                        Global.MinimizeAfterReceipt = cUtilities.safe_str_to_bool(Global.xmllogon.autominimize, false);

                    //if not ProceedForFileProcessing, clear the screen and drop the request.
                    if(!ProceedForFileProcessing)
                    {
                        // In this case the request is dropped, but the answer below is still built
                        // and handed on with the flag set to false.
                        cUtilities.Log("Minimum Configuration Requirements for Printing Not Set");
                        ClearScreen();

                        // The later reads of XMLRequest.printcopies sit inside branches taken only
                        // when ProceedForFileProcessing is true, so they never see this null.
                        Global.XMLRequest = null;

                        //Minimize program if AutoMinimize is turned on
                        if(cUtilities.safe_str_to_bool(Global.xmllogon.autominimize, false))
                        {
                            Global.MainForm.formsize_manager.Minimize(true);
                        }

                        Global.disconnect_emv_device(false, false, false);		// don't reset HW
                    }

                    // The answer is built in both cases so a reply is always generated, whether or
                    // not printing goes ahead.
                    cXMLAnswer x = new cXMLAnswer();

                    if(ptReply != null)
                    {
                        x.FromProcessTransaction(ptReq, ptReply, cConfiguration.autoprint);
                    }
                    else
                    {
                        x.FromHardwareProcessTransaction(dvReq, dvReply, cConfiguration.autoprint);
                    }
                        
                    cUtilities.Log("Answer File Dump");
                    cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");
                    cUtilities.Log(x.ToXML());
                    cUtilities.Log("-----------------------------------------------------------------------------------------------------------------------");

                    // ProceedForFileProcessing tells the reply generator whether the request was
                    // accepted for printing.
                    Global.GenerateFileProcessingReply(x, ProceedForFileProcessing);

                    // The branches below are tried in a fixed order: autoprint, then
                    // IgnoreFileProcessingReceiptCounts, then logon copies, then request copies.
                    // For example, autoprint false, ignore false, logon "0" and request "1"
                    // reaches the last branch and opens form 35.
                    if(ProceedForFileProcessing)
                    {
                        if(cConfiguration.autoprint)
                        {
                            //ATTENTION - THIS FUNCTION DOES STUFF !!!
                            var receiptError = Global.Load_Receipt_Lines(cUtilities.safe_str_to_int(Global.MostRecentGateId));

                            // An empty string from Load_Receipt_Lines means the receipt lines
                            // loaded; any other text is the error message shown to the user.
                            if(receiptError == String.Empty)
                            {
                                // A blank type or NONE skips physical printing, but the window is
                                // still minimized.
                                if(!String.IsNullOrWhiteSpace(cConfiguration.receiptprinter_type)
                                        && cConfiguration.receiptprinter_type.ToUpper() != "NONE")
                                {
                                    cUtilities.Log("Entering Screenless Receipt Printing Routine");
                                    Global.Print_Receipt();
                                    // Waits printTimeDelay milliseconds after printing, before the
                                    // window is minimized and the device is disconnected.
                                    Thread.Sleep(cConfiguration.printTimeDelay);
                                }

                                // Runs only when receipt lines loaded; after a load error the
                                // announcement stays on screen instead.
                                Global.MainForm.formsize_manager.Minimize(true);
                            }
                            else
                            {
                                cUtilities.Log("Error Getting Receipt for GateId : " + Global.MostRecentGateId + " : " + receiptError);
                                FlatDialog.Announcement(receiptError, "Error Getting Receipt");
                            }

                            // Runs whether or not loading succeeded.
                            Global.disconnect_emv_device(false, false, false);		// don't reset HW

                            ClearScreen();
                                
                            cUtilities.Log("Returning to Credit Card Payment Method : Sale Trans Type");
                            // Leaves the screen ready for a new Sale after screenless printing.
                            Find_And_Click_TransTypeButton("Sale");
                        }
                        else if(cConfiguration.IgnoreFileProcessingReceiptCounts)
                        {
                            //Media Override
                            if(cConfiguration.receiptprinter_numcopies > 0)
                            {
                                // With IgnoreFileProcessingReceiptCounts set,
                                // receiptprinter_numcopies decides whether the form opens; at 0 no
                                // form is shown.
                                Global.Previous_Embedded_Form_Name = "frmPointOfSale";
                                Global.ShowForm((int)cGlobal.Forms.RECEIPT, "frmReceipt");
                            }
                        }
                        else if(cUtilities.safe_str_to_int(Global.xmllogon.print_copies, 0) > 0)
                        {
                            // Previous_Embedded_Form_Name is set before every receipt form shown
                            // in this file.
                            Global.Previous_Embedded_Form_Name = "frmPointOfSale";
                            Global.ShowForm((int)cGlobal.Forms.RECEIPT, "frmReceipt");
                        }
                        else if(cUtilities.safe_str_to_int(Global.XMLRequest.printcopies, 0) > 0)
                        {
                            Global.Previous_Embedded_Form_Name = "frmPointOfSale";
                            Global.ShowForm(35, "frmReceipt");
                        }

                        cUtilities.Log("Calling RebootPinpadIfNeeded()");
                        // Runs for every accepted file-processing request, whichever print branch
                        // was taken.
                        cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.startup, Global, true, true);
                        cUtilities.Log("Returning from RebootPinpadIfNeeded()");
                    }
                }
                else
                {
                    // Without a logon record the transaction is handled as an ordinary one: the
                    // file-processing flag and its label are cleared, and the receipt form is
                    // shown.
                    Global.Current_Trx_Is_FileProcessing = false;
                    Global.MainForm.lblFileProcessing.Visible = false;
                    Global.Previous_Embedded_Form_Name = "frmPointOfSale";
                    Global.ShowForm(36, "frmReceipt");
                }

                //we always want to shut down the program after every request, if that configuration setting is set.
                if(cConfiguration.TerminateTaldeToAfterEachRequest)
                {
                    cUtilities.Log("Forcing Program Shutdown because Configuration File Setting (TerminateTaldeToAfterEachRequest) is true.");
                    // Passes the configured delay to the shutdown call.
                    Global.StartDelayedProgramShutdown(cConfiguration.TerminateTaldeToAfterEachRequestDelayInSeconds);
                }
            }
            else
            {

                // A null receiptprinter_type is treated here as not being NONE; the inner
                // whitespace test then skips printing for a null or blank value.
                if(cConfiguration.autoprint && (cConfiguration.receiptprinter_type ?? String.Empty).ToUpper() != "NONE")
                {
                    //ATTENTION - THIS FUNCTION DOES STUFF !!!
                    var receiptError = Global.Load_Receipt_Lines(cUtilities.safe_str_to_int(Global.MostRecentGateId));

                    // Non-file-processing path: unlike the file-processing path, there is no sleep
                    // or minimize after printing here.
                    if(receiptError == String.Empty)
                    {
                        if(!String.IsNullOrWhiteSpace(cConfiguration.receiptprinter_type)
                            && cConfiguration.receiptprinter_type.ToUpper() != "NONE")
                        {
                            cUtilities.Log("Entering Screenless Receipt Printing Routine");
                            Global.Print_Receipt();
                        }
                    }
                    else
                    {
                        cUtilities.Log("Error Getting Receipt for GateId : " + Global.MostRecentGateId + " : " + receiptError);
                        FlatDialog.Announcement(receiptError, "Error Getting Receipt");
                    }

                    Global.disconnect_emv_device(false, false, false);		// don't reset HW

                    ClearScreen();

                    cUtilities.Log("Returning to Credit Card Payment Method : Sale Trans Type");
                    Find_And_Click_TransTypeButton("Sale");
                }
                else
                {
                    // Reached when autoprint is off or the printer type is NONE; the user gets the
                    // receipt form instead.
                    ClearScreen();

                    Global.Previous_Embedded_Form_Name = "frmPointOfSale";
                    Global.ShowForm(37, "frmReceipt");
                }
            }
        }
        #endregion
        /// <summary>
        /// Shows msg in maroon in lblError and resets the field panel's vertical scroll to the top.
        /// </summary>
        private void ShowError(string msg)
        {
            lblError.ForeColor = Color.Maroon;
            lblError.Text = msg;
            pnlFields.VerticalScroll.Value = 0;
        }       
        /// <summary>
        /// Maps Check, GiftCard and Loyalty to display names; every other payment method, including
        /// unlisted ones, returns "Credit Card".
        /// </summary>
        private string cardDescription()
        {
            if (CurrentPaymentMethod == ePaymentMethod.Check)
            {
                return "Check";
            }
            if (CurrentPaymentMethod == ePaymentMethod.GiftCard)
            {
                return "Gift Card";
            }
            if (CurrentPaymentMethod == ePaymentMethod.Loyalty)
            {
                return "Loyalty Card";
            }

            return "Credit Card";
        }
    }
}
