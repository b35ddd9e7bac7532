/*
 * Holds the state the whole program shares: the host window, the signed-in user's sites and
 * settings, the local pinpad and its connection flag, the file-processing logon, request and
 * answer, and the screens that can be embedded. ShowForm creates each registered screen once, asks
 * the current screen to let go, and embeds the next one through MainForm in a fixed order of
 * hooks. The pinpad methods build device settings into TransactionCfg and open or close the device
 * according to the configured connection lifespan. The receipt methods fetch lines into
 * ReceiptText for Print_Receipt, and the file-processing methods answer XMLRequest_Filename
 * through the watcher and then clear it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using LanbeNix;
using NorlaZa;

namespace PribeNex
{
    /// <summary>
    /// The program's shared state: the host window, the logged-in user's sites, the device, the
    /// file-processing request in hand, and the screens registered by cCustomize.
    /// </summary>
    public class cGlobal
    {
        // Caller ids handed to ShowForm; they only name the caller in the log.
        public enum FormID { MAIN = 1, POINTOFSALE = 2 }
        public enum Forms { RECEIPT = 34, RECUR_TRANS = 57 }
        public enum FormTypeEnum { Setup = 60, NewConfiguration = 61 }

        public frmMain MainForm;
        public cSite Current_Site;
        /// <summary>
        /// Keyed by site id; FindSite trims the id before looking it up. OnFileRequest in Program
        /// treats a non-empty Sites as a logged-in user.
        /// </summary>
        public Dictionary<string, cSite> Sites = new Dictionary<string, cSite>();
        public TaldeTo.Login.GetUserSettingsReply UserSettings = new TaldeTo.Login.GetUserSettingsReply();
        /// <summary>
        /// Replaced as a whole by set_hardware_config or set_posvpn_config before a device
        /// transaction.
        /// </summary>
        public DeviceTransactionConfig TransactionCfg = new DeviceTransactionConfig();
        public ObteVex.Hardware hardware;
        /// <summary>
        /// True only after Connect returned SUCCESS; cleared by a failed connect, an exception or
        /// disconnect_emv_device.
        /// </summary>
        public bool hardwareConnected = false;
        public cCapture capture;
        public cXMLLogon xmllogon;
        public cXMLRequest XMLRequest;
        public cXMLAnswer XMLAnswer;
        /// <summary>A request is waiting for the point-of-sale screen to load it on its next embed.</summary>
        public bool XMLRequest_Pending = false;
        /// <summary>The request file being answered.</summary>
        public string XMLRequest_Filename = "";
        public cTaldeToFileWatcher filewatcher;
        public bool Current_Trx_Is_FileProcessing = false;
        public cCurrentTrx Current_Trx = new cCurrentTrx();
        public cSearchResult SelectedSearchTransaction;
        public TaldeTo.TaldeTo taldeTo;
        /// <summary>
        /// Relay pinpad lists; PinPadType2Port searches every list for a matching id and DLL class.
        /// </summary>
        public Dictionary<string, List<VPNPinpad>> VPNIDPinPads = new Dictionary<string, List<VPNPinpad>>();

        /// <summary>
        /// ShowForm upper-cases the requested name before the lookup, so screens must be registered
        /// under upper-case keys to be found.
        /// </summary>
        public Dictionary<string, Type> Available_Forms = new Dictionary<string, Type>();
        /// <summary>
        /// Uses the same keys as Available_Forms and holds at most one live instance per screen.
        /// </summary>
        public Dictionary<string, frmEmbeddableForm> Instantiated_Forms = new Dictionary<string, frmEmbeddableForm>();
        public string Current_Embedded_Form_Name = "";
        public string Previous_Embedded_Form_Name = "";

        public string MostRecentGateId = "0";
        public string MostRecentSiteId = "";
        public string Current_Site_Id = "0";
        public string Current_Client_Id = "";
        public string DeviceMake = "";
        public string DeviceModel = "";
        public bool PinpadDLLsActive = false;
        public bool Transaction_In_Process = false;
        /// <summary>0 none; the keyed-transaction steps count up from 1 while a keyed entry runs.</summary>
        public int KeyedTransactionTransition = 0;
        public bool MinimizeAfterReceipt = false;
        public List<string> ReceiptText = new List<string>();
        public string LastEmailAddress = "";
        public int Gate_Id_for_Recurring = 0;
        public string Current_Recur_Id = "0";
        public bool Current_Recur_Is_Check = false;
        public string Current_Recur_Status = "";

        public Color logoBlue = cTransTypeButton.logoBlue;
        public Color swishGray = cTransTypeButton.swishGray;
        public Color swishBlue = cTransTypeButton.swishBlue;

        public string ProgramName = "";
        public string ProgramVersion = "";
        public string ProgramDescription = "";
        public string FirstForm = "";

        #region Screens

        /// <summary>
        /// Embeds a registered screen in the host window. Each screen is created once with its
        /// (cGlobal) constructor and reused; the current one may refuse to be left through
        /// OnUnEmbed. caller only names the caller in the log; the screens keep
        /// Previous_Embedded_Form_Name themselves.
        /// </summary>
        public bool ShowForm(int caller, string formname)
        {
            // A null name is treated as an empty one.
            string key = (formname ?? "").ToUpper();
            cUtilities.Log("ShowForm(" + caller + ", " + key + ") from " + Current_Embedded_Form_Name);
            if (!Available_Forms.ContainsKey(key))
            {
                cUtilities.Log("ShowForm : " + key + " is not a registered screen");
                return false;
            }
            frmEmbeddableForm current = null;
            if (!string.IsNullOrEmpty(Current_Embedded_Form_Name) && Instantiated_Forms.ContainsKey(Current_Embedded_Form_Name))
            {
                current = Instantiated_Forms[Current_Embedded_Form_Name];
                // A false from OnUnEmbed leaves the current screen and its name unchanged, and
                // ShowForm returns false. Asking for the screen already shown passes its own name
                // here.
                if (current.OnUnEmbed(key) == false) return false;
            }
            frmEmbeddableForm next;
            if (!Instantiated_Forms.TryGetValue(key, out next) || next.IsDisposed)
            {
                // A screen is created on first use or after its instance was disposed, through a
                // constructor that takes this cGlobal.
                next = (frmEmbeddableForm)Activator.CreateInstance(Available_Forms[key], this);
                Instantiated_Forms[key] = next;
            }
            // The name is set before the hooks run, so they already see the new screen as the
            // current one.
            Current_Embedded_Form_Name = key;
            next.BeforeEmbed();
            // On the first show current is null. The hooks run in order: BeforeEmbed, then
            // MainForm.Embed swaps the screens, then OnEmbed, AfterEmbed and a repaint.
            MainForm.Embed(current, next);
            next.OnEmbed();
            next.AfterEmbed();
            next.Refresh();
            return true;
        }

        /// <summary>The text of an input on a created screen, or null when there is none.</summary>
        public string GetInputValueFrom(string formname, string controlname)
        {
            frmEmbeddableForm form;
            // Only screens already created are searched; a screen that was never shown gives null.
            if (!Instantiated_Forms.TryGetValue(formname.ToUpper(), out form)) return null;
            // Searches nested controls by Name and takes the first match.
            Control[] found = form.Controls.Find(controlname, true);
            return found.Length > 0 ? found[0].Text : null;
        }

        public void PopupErrorDialog(string title, string message)
        {
            cUtilities.Log(title + " : " + message);
            FlatDialog.Announcement(message, title, 0, 0, 0);
        }

        /// <summary>Ends the program after the given delay, from the UI thread.</summary>
        public void StartDelayedProgramShutdown(int seconds)
        {
            cUtilities.Log("Program shutdown in " + seconds + " seconds");
            // The extra millisecond keeps the interval above zero, which the WinForms Timer
            // requires. For example, 0 seconds gives 1 ms, 5 gives 5001 ms, and negatives are
            // clamped to 1 ms.
            var timer = new System.Windows.Forms.Timer { Interval = Math.Max(seconds, 0) * 1000 + 1 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                // Reset and force close the pinpad even under the Execution lifespan; quiet keeps
                // failures off the screen.
                disconnect_emv_device(true, true, true);
                Application.Exit();
            };
            timer.Start();
        }

        #endregion

        #region Identity

        public string Program_Version_Number()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>The product named by the file-processing logon, else the program's own name.</summary>
        public string SetProductID()
        {
            // The logon's product id is used only while the current transaction came from a file
            // and the logon names a product.
            if (Current_Trx_Is_FileProcessing && xmllogon != null && !string.IsNullOrWhiteSpace(xmllogon.productid))
                return xmllogon.productid;
            return ProgramName;
        }

        #endregion

        #region Sites

        public cSite FindSite(string siteid)
        {
            cSite site;
            // A null id becomes "", and an unknown id gives null.
            return Sites.TryGetValue((siteid ?? "").Trim(), out site) ? site : null;
        }

        /// <summary>
        /// The site of a past transaction: the selected search row when it is that transaction,
        /// else the gateway's details of it; the current site when neither names one.
        /// </summary>
        public string GetSiteIdFromGateId(string gateid)
        {
            // A missing or non-numeric gate id becomes 0, which skips both lookups and returns the
            // current site.
            int id = cUtilities.safe_str_to_int(gateid, 0);
            // A matching search row with a non-zero site saves the gateway call.
            if (SelectedSearchTransaction != null && SelectedSearchTransaction.gateid == id && SelectedSearchTransaction.siteid != 0)
                return SelectedSearchTransaction.siteid.ToString();
            if (id != 0)
            {
                try
                {
                    var reports = new TaldeTo.Reports { transURL = cConfiguration.TaldeTo_Trans_URL, statsURL = cConfiguration.TaldeTo_Stats_URL, Proxy = GetProxy() };
                    var reply = reports.GetTransactionDetails(new TaldeTo.Reports.GetTransactionDetailsRequest(cConfiguration.TaldeTo_Gateway_Username, cConfiguration.TaldeTo_Gateway_Password, id), 60);
                    // The gateway answer counts only when it reports SUCCESS and names a non-zero
                    // site.
                    if (reply != null && reply.response.ToUpper() == "SUCCESS" && reply.transaction != null && reply.transaction.siteid != 0)
                        return reply.transaction.siteid.ToString();
                }
                catch (Exception ex)
                {
                    // A failed gateway call is logged and falls back to the current site.
                    cUtilities.Log("GetSiteIdFromGateId : " + ex.Message);
                }
            }
            return Current_Site_Id;
        }

        #endregion

        #region Network

        /// <summary>The configured proxy; null for none or when it cannot be built.</summary>
        public IWebProxy GetProxy()
        {
            try
            {
                // With the preconfigured option, the system proxy is used and the address settings
                // are ignored.
                if (cConfiguration.proxy_preconfig) return WebRequest.GetSystemWebProxy();
                if (string.IsNullOrWhiteSpace(cConfiguration.proxy_ip)) return null;
                WebProxy proxy = new WebProxy();
                proxy.Address = cConfiguration.proxy_port == 0 ? new Uri(cConfiguration.proxy_ip) : new UriBuilder("http", cConfiguration.proxy_ip, cConfiguration.proxy_port).Uri;
                if (string.IsNullOrWhiteSpace(cConfiguration.proxy_username))
                {
                    // With no user name, the proxy gets the current Windows credentials.
                    proxy.UseDefaultCredentials = true;
                }
                else
                {
                    proxy.UseDefaultCredentials = false;
                    proxy.Credentials = new NetworkCredential(cConfiguration.proxy_username, cConfiguration.proxy_password);
                }
                return proxy;
            }
            catch (Exception ex)
            {
                // Any failure shows this dialog on every call and returns null, so that call goes
                // without a proxy.
                PopupErrorDialog("Proxy Configuration Error", "An exception occurred while setting up the proxy." + Environment.NewLine + "Exception : " + ex.Message + Environment.NewLine + "Proxy Use Disabled");
                return null;
            }
        }

        /// <summary>The relay login: the POSVPN user when one is configured, else the gateway user.</summary>
        public cPOSVPNCredentials GetPOSVPNCredentials()
        {
            // With no relay user configured, the gateway login is used.
            return GetPOSVPNCredentialsPlus(cConfiguration.posvpn_username, cConfiguration.posvpn_password);
        }

        public cPOSVPNCredentials GetPOSVPNCredentialsPlus(string username, string password)
        {
            cPOSVPNCredentials result = new cPOSVPNCredentials();
            if (!string.IsNullOrWhiteSpace(username))
            {
                result.Username = username;
                // A null password is sent as "".
                result.Password = password ?? "";
            }
            else
            {
                result.Username = cConfiguration.TaldeTo_Gateway_Username ?? "";
                result.Password = cConfiguration.TaldeTo_Gateway_Password ?? "";
            }
            return result;
        }

        #endregion

        #region Pinpad

        /// <summary>"id: DLLclass" or "id: DLLclass - alias" as the pinpad lists show them.</summary>
        public string PinPadType2DLLClass(string text)
        {
            string s = text ?? "";
            // Takes the text after the first colon; with no colon, IndexOf gives -1, so the whole
            // text is kept. For example, "7: AbcPad - Counter" gives "AbcPad".
            s = s.Substring(s.IndexOf(':') + 1).Trim();
            int dash = s.IndexOf(" - ");
            return dash >= 0 ? s.Substring(0, dash).Trim() : s;
        }

        /// <summary>The port of the relay pinpad a list entry names; "0" when it is not known.</summary>
        public string PinPadType2Port(string text)
        {
            string id = cUtilities.SubstringBefore(text ?? "", ":").Trim();
            string dllclass = PinPadType2DLLClass(text);
            // The first relay pinpad matching both the id and the DLL class supplies the port.
            foreach (List<VPNPinpad> list in VPNIDPinPads.Values)
                foreach (VPNPinpad p in list)
                    if (p.id == id && p.DLLclass == dllclass) return p.port;
            return "0";
        }

        /// <summary>
        /// Flags go to the device as "1" or "0".
        /// </summary>
        private static string flag(bool b) { return b ? "1" : "0"; }

        /// <summary>The device transaction settings for a local pinpad, from the configuration and the site.</summary>
        public void set_hardware_config(ePaymentMethod paymentmethod)
        {
            // A fresh config on each call; any field not set here keeps the default of
            // DeviceTransactionConfig.
            DeviceTransactionConfig cfg = new DeviceTransactionConfig();
            cfg.cfg_tip = flag(cConfiguration.tip_prompt);
            cfg.cfg_PINdebit = flag(cConfiguration.pin_debit);
            cfg.cfg_credit = flag(cConfiguration.accept_credit);
            // A gift card or loyalty payment turns its card type on even when the configuration
            // has it off.
            cfg.cfg_gift = flag(cConfiguration.giftcards || paymentmethod == ePaymentMethod.GiftCard);
            cfg.cfg_loyalty = flag(cConfiguration.loyaltycards || paymentmethod == ePaymentMethod.Loyalty);
            cfg.cfg_cashback = flag(cConfiguration.offer_cashback);
            cfg.cfg_surcharge = flag(Current_Site != null && Current_Site.surcharge_active);
            // Surcharge and convenience fee exclude each other: the fee is on only when the site's
            // surcharge is inactive. With no current site, both are "0".
            cfg.cfg_convenienceFee = flag(Current_Site != null && !Current_Site.surcharge_active && Current_Site.conveniencefee_enabled);
            cfg.cfg_convenienceFeeLabel = Current_Site != null ? Current_Site.conveniencefee_receiptlabel : "";
            cfg.cfg_totals = flag(cConfiguration.confirm_totals);
            cfg.cfg_signature = flag(cConfiguration.collect_signature);
            cfg.cfg_receipt = flag(cConfiguration.receipt > 0);
            cfg.cfg_emvEnabled = flag(cConfiguration.emv_enabled);
            cfg.cfg_swipeEnabled = flag(cConfiguration.swipe_enabled);
            cfg.cfg_contactlessMode = cConfiguration.fix_contactless_mode(cConfiguration.contactless_mode);
            cfg.cfg_quickchip = flag(cConfiguration.quickchip);
            cfg.cfg_requireEncryption = flag(cConfiguration.require_encryption);
            // Invariant culture always uses a '.' decimal point, for example 25 becomes "25.00".
            cfg.cfg_swipeReceiptThreshold = cConfiguration.receiptLimit.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            cfg.cfg_NOCVM_SignatureThreshold = cConfiguration.signatureLimit.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            // A blank EBT setting is sent as "None".
            cfg.cfg_EBT = string.IsNullOrWhiteSpace(cConfiguration.cfg_ebt) ? "None" : cConfiguration.cfg_ebt;
            cfg.cfg_FoodStamps = flag(cConfiguration.cfg_foodstamps);
            cfg.cfg_WIC = flag(cConfiguration.cfg_wic);
            TransactionCfg = cfg;
        }

        /// <summary>The device transaction settings of a relay pinpad, as its definition holds them.</summary>
        public void set_posvpn_config(cPOSVPNCredentials credentials, VPNPinpad p, ePaymentMethod paymentmethod)
        {
            DeviceTransactionConfig cfg = new DeviceTransactionConfig();
            // Each setting comes from the relay pinpad's definition when it is non-null, else from
            // the config's default.
            cfg.cfg_tip = p.cfg_tip ?? cfg.cfg_tip;
            cfg.cfg_PINdebit = p.cfg_PINdebit ?? cfg.cfg_PINdebit;
            cfg.cfg_credit = p.cfg_credit ?? cfg.cfg_credit;
            // As with a local pinpad, a gift card or loyalty payment forces its flag to "1".
            cfg.cfg_gift = paymentmethod == ePaymentMethod.GiftCard ? "1" : (p.cfg_gift ?? cfg.cfg_gift);
            cfg.cfg_loyalty = paymentmethod == ePaymentMethod.Loyalty ? "1" : (p.cfg_loyalty ?? cfg.cfg_loyalty);
            cfg.cfg_cashback = p.cfg_cashback ?? cfg.cfg_cashback;
            cfg.cfg_surcharge = p.cfg_surcharge ?? cfg.cfg_surcharge;
            cfg.cfg_convenienceFee = p.cfg_convenienceFee ?? cfg.cfg_convenienceFee;
            cfg.cfg_totals = p.cfg_totals ?? cfg.cfg_totals;
            cfg.cfg_signature = p.cfg_signature ?? cfg.cfg_signature;
            cfg.cfg_receipt = p.cfg_receipt ?? cfg.cfg_receipt;
            cfg.cfg_emvEnabled = p.cfg_emvEnabled ?? cfg.cfg_emvEnabled;
            cfg.cfg_swipeEnabled = p.cfg_swipeEnabled ?? cfg.cfg_swipeEnabled;
            cfg.cfg_contactlessMode = p.cfg_contactlessMode ?? cfg.cfg_contactlessMode;
            cfg.cfg_emvMerchantDecision = p.cfg_emvMerchantDecision ?? cfg.cfg_emvMerchantDecision;
            cfg.cfg_emvConnectivityStatus = p.cfg_emvConnectivityStatus ?? cfg.cfg_emvConnectivityStatus;
            cfg.cfg_swipeReceiptThreshold = p.cfg_swipeReceiptThreshold ?? cfg.cfg_swipeReceiptThreshold;
            cfg.cfg_NOCVM_SignatureThreshold = p.cfg_NOCVM_SignatureThreshold ?? cfg.cfg_NOCVM_SignatureThreshold;
            cfg.cfg_requireEncryption = p.cfg_requireEncryption ?? cfg.cfg_requireEncryption;
            cfg.cfg_quickchip = p.cfg_quickchip ?? cfg.cfg_quickchip;
            TransactionCfg = cfg;
        }

        /// <summary>The local pinpad's connect request, from the pinpad settings.</summary>
        public DeviceConnectRequest pinpad_connect_request()
        {
            DeviceConnectRequest req = new DeviceConnectRequest();
            req.DLLclass = cConfiguration.pinpad_device;
            req.configfile = cConfiguration.emv_device_ini_filename;
            req.connectiontype = cConfiguration.pinpad_connection;
            req.commport = cConfiguration.emv_device_comport;
            // A non-numeric baud rate or IP port is sent as -1.
            req.baudrate = cUtilities.safe_str_to_int(cConfiguration.pinpad_baud, -1);
            req.databits = cConfiguration.pinpad_databits;
            req.stopbits = cConfiguration.pinpad_stopbits;
            req.parity = cConfiguration.pinpad_parity.ToString();
            req.ip = cConfiguration.pinpad_ipaddress;
            req.port = cUtilities.safe_str_to_int(cConfiguration.pinpad_ipport, -1);
            req.ssl = cConfiguration.pinpad_ssl;
            req.autodetect = cConfiguration.usb_autodetect ? "Y" : "N";
            req.productid = cConfiguration.usb_productid;
            req.vendorid = cConfiguration.usb_vendorid;
            return req;
        }

        /// <summary>
        /// Opens the local pinpad. A relay (POSVPN) connection needs no local device and succeeds;
        /// NONE fails. An open connection is kept unless reconnect is asked. quiet keeps a failure
        /// off the screen.
        /// </summary>
        public bool connect_to_emv_device(bool reconnect = false, bool force = false, bool quiet = false)
        {
            // A missing connection type counts as NONE, and the comparison ignores case and
            // surrounding spaces.
            string connection = (cConfiguration.pinpad_connection ?? "NONE").ToUpper().Trim();
            // A relay connection returns true without touching hardwareConnected.
            if (connection == "POSVPN") return true;
            if (connection == "NONE" || connection == "") return false;
            // reconnect and force act the same here: either one reopens a live connection.
            if (hardwareConnected && !reconnect && !force) return true;
            try
            {
                if (hardware == null) hardware = new ObteVex.Hardware();
                // A live connection is closed before reconnecting so that the device is not opened
                // twice.
                if (hardwareConnected) { hardware.Disconnect(); hardwareConnected = false; }
                // The network settings are applied again on every connect, so configuration
                // changes take effect.
                hardware.statsURL = cConfiguration.TaldeTo_Stats_URL;
                hardware.transURL = cConfiguration.TaldeTo_Trans_URL;
                hardware.debug = cConfiguration.TaldeTo_Debug;
                hardware.Proxy = GetProxy();
                DeviceConnectReply reply = hardware.Connect(pinpad_connect_request());
                hardwareConnected = reply != null && (reply.response ?? "").ToUpper() == "SUCCESS";
                if (hardwareConnected)
                {
                    DeviceMake = reply.deviceMake;
                    DeviceModel = reply.deviceModel;
                }
                else
                {
                    // The device's description, or "no reply", is logged, and it is shown too
                    // unless quiet is set.
                    string why = reply == null ? "no reply" : reply.description;
                    cUtilities.HardwareLog("Pinpad connect failed : " + why, false, true);
                    if (!quiet) FlatDialog.Announcement("Unable to connect to the pinpad.  " + why, "Pinpad", 0, 0, 0);
                }
            }
            catch (Exception ex)
            {
                hardwareConnected = false;
                cUtilities.HardwareLog("Pinpad connect exception : " + ex.Message, false, true);
                if (!quiet) FlatDialog.Announcement("Unable to connect to the pinpad.  " + ex.Message, "Pinpad", 0, 0, 0);
            }
            return hardwareConnected;
        }

        /// <summary>
        /// Closes the local pinpad, resetting it first when asked. A connection meant to last the
        /// program's run (lifespan Execution) stays open unless forced or reset.
        /// </summary>
        public void disconnect_emv_device(bool reset = false, bool force = false, bool quiet = false)
        {
            if (hardware == null || !hardwareConnected) return;
            // The Execution lifespan keeps the device open for the whole run; only reset or force
            // closes it.
            bool keep = (cConfiguration.emv_connection_lifespan ?? "").ToUpper() == "EXECUTION";
            if (keep && !force && !reset) return;
            try
            {
                if (reset) hardware.Reset();
                // Errors from the reset or the disconnect are only logged.
                hardware.Disconnect();
            }
            catch (Exception ex)
            {
                cUtilities.HardwareLog("Pinpad disconnect exception : " + ex.Message, false, true);
            }
            // Cleared even after an exception, so the next connect starts from scratch.
            hardwareConnected = false;
        }

        /// <summary>A pinpad shared with other programs is opened only around each use.</summary>
        public bool connect_to_emv_device_for_SharedPinpadMode()
        {
            // Under Execution, nothing is opened here; the current state is reported instead.
            if ((cConfiguration.emv_connection_lifespan ?? "").ToUpper() == "EXECUTION") return hardwareConnected;
            // Otherwise the device is connected quietly, and an open connection is reused.
            return connect_to_emv_device(false, false, true);
        }

        public void disconnect_emv_device_for_SharedPinpadMode()
        {
            if ((cConfiguration.emv_connection_lifespan ?? "").ToUpper() == "EXECUTION") return;
            disconnect_emv_device(false, false, true);
        }

        #endregion

        #region Receipt

        /// <summary>Fetches the receipt of a transaction into ReceiptText; "" on success, else the error.</summary>
        public string Load_Receipt_Lines(int gateid)
        {
            // Cleared first, so a failed fetch leaves no lines and Print_Receipt prints nothing.
            ReceiptText = new List<string>();
            if (gateid == 0) return "No transaction to show a receipt for";
            var images = new TaldeTo.Images { transURL = cConfiguration.TaldeTo_Trans_URL, statsURL = cConfiguration.TaldeTo_Stats_URL, Proxy = GetProxy() };
            TaldeTo.Images.GetReceiptReply reply = images.GetReceipt(new TaldeTo.Images.GetReceiptRequest(cConfiguration.TaldeTo_Gateway_Username, cConfiguration.TaldeTo_Gateway_Password, gateid), 60);
            // The failure text joins the response and the description.
            if ((reply.response ?? "").ToUpper() != "SUCCESS") return (reply.response + " " + reply.description).Trim();
            // CRLF is turned into LF before splitting. For example, "A\r\nB\n" gives "A", "B" and
            // "".
            ReceiptText = (reply.receipttext ?? "").Replace("\r\n", "\n").Split('\n').ToList();
            return string.Empty;
        }

        /// <summary>Prints the loaded receipt lines on the configured printer, as many copies as set.</summary>
        public void Print_Receipt()
        {
            if (ReceiptText == null || ReceiptText.Count == 0) return;
            // At least one copy, even when the setting is zero or negative.
            int copies = Math.Max(cConfiguration.receiptprinter_numcopies, 1);
            using (var doc = new System.Drawing.Printing.PrintDocument())
            {
                // Under Mono, naming a printer throws when there is no printing system (CUPS).
                try
                {
                    // A blank setting or DEFAULT keeps the system's default printer.
                    if (!string.IsNullOrWhiteSpace(cConfiguration.receiptprinter_type) && cConfiguration.receiptprinter_type.ToUpper() != "DEFAULT")
                        doc.PrinterSettings.PrinterName = cConfiguration.receiptprinter_type;
                }
                catch (Exception ex) { PopupErrorDialog("Printing", "The receipt could not be printed.  " + ex.Message); return; }
                doc.PrinterSettings.Copies = (short)copies;
                // The defaults are 8 pt Courier New.
                float size = cConfiguration.receiptprinter_fontsize > 0 ? cConfiguration.receiptprinter_fontsize : 8;
                using (var font = new Font(string.IsNullOrWhiteSpace(cConfiguration.receiptprinter_font) ? "Courier New" : cConfiguration.receiptprinter_font, size))
                {
                    // Every line is drawn on one page, down from the top margin at its left edge,
                    // one font height apart; HasMorePages stays false, so each copy is one page.
                    doc.PrintPage += (s, e) =>
                    {
                        float y = e.MarginBounds.Top;
                        foreach (string line in ReceiptText)
                        {
                            e.Graphics.DrawString(line, font, Brushes.Black, e.MarginBounds.Left, y);
                            y += font.GetHeight(e.Graphics);
                        }
                    };
                    // Print errors are shown in a dialog and are not thrown.
                    try { doc.Print(); }
                    catch (Exception ex) { PopupErrorDialog("Printing", "The receipt could not be printed.  " + ex.Message); }
                }
            }
        }

        #endregion

        #region File processing

        /// <summary>
        /// Answers the file request in hand (the answer file is the claimed request file with the
        /// logon's answer extension) and lets the watcher take the next one; a request already
        /// answered is not answered again.
        /// </summary>
        public void GenerateFileProcessingReply(cXMLAnswer answer, bool proceed = true)
        {
            // A null answer is ignored.
            if (answer == null) return;
            cUtilities.Log("Generating file processing reply" + (proceed ? "" : " (receipt handling stops here)"));
            // With no watcher, or with no request file (already answered), only XMLAnswer is set
            // and no file is written.
            if (filewatcher != null && XMLRequest_Filename != "")
            {
                // The answer file name is the request file with the logon's extension, for example
                // "req1.xml" with "out" gives "req1.out".
                filewatcher.OnResponse(Path.ChangeExtension(XMLRequest_Filename, xmllogon.outfile_ext), answer, XMLRequest_Filename);
                // Frees the watcher to take the next request.
                filewatcher.TransactionInProcess = false;
            }
            XMLAnswer = answer;
            // Cleared so that a second call for the same request writes nothing.
            XMLRequest_Filename = "";
        }

        /// <summary>Answers the file request in hand as cancelled.</summary>
        public void GenerateFileProcessCancel()
        {
            cXMLAnswer answer = new cXMLAnswer();
            answer.response = "CANCEL";
            answer.responsecode = "1";
            answer.description = "Cancelled by user";
            // The transaction type is copied from the request when there is one.
            if (XMLRequest != null) answer.transtype = XMLRequest.transtype;
            GenerateFileProcessingReply(answer);
            // Unlike a normal reply, the stored answer is cleared too, and the request and the
            // file-processing flag are dropped.
            XMLAnswer = null;
            XMLRequest = null;
            Current_Trx_Is_FileProcessing = false;
        }

        #endregion
    }
}
