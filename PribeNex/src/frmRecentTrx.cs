/*
 * Shows a searchable list of gateway transactions inside the main window and acts on a chosen row.
 * The Search button starts bwSearch, whose worker first asks the gateway only for a record count.
 * It then pulls pages of up to 100 rows into the shared list until a page comes back short or the
 * total reaches the MaxSearchRecords setting, while ProgressChanged shows progress against that
 * count. RunWorkerCompleted binds the list to the grid sorted by date, totals approved sales,
 * forces, voids, credits and tips into the bottom labels, and may reveal Export. The filter combos
 * store their choices in the selected_* fields that the request builder reads, and double-clicking
 * a row opens a detail dialog that can reload the POS, show a receipt or start a recurring setup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using Equin.ApplicationFramework;

namespace PribeNex {
  public partial class frmRecentTrx : PribeNex.frmEmbeddableForm {
    public frmRecentTrx(cGlobal global) {
      InitializeComponent();

      Global = global;

      // The bottom status strip and its five summary labels are named here, in upper case, before
      // Initialize_Form_Resizing_Controls is called over the form's control tree.
      non_resizing_controls.Add("PNLCONTROLSLEFT");
      non_resizing_controls.Add("TBLCONTROLS");
      non_resizing_controls.Add("LBLSALES");
      non_resizing_controls.Add("LBLFORCES");
      non_resizing_controls.Add("LBLVOIDS");
      non_resizing_controls.Add("LBLCREDITS");
      non_resizing_controls.Add("LBLTIPS");
      Initialize_Form_Resizing_Controls(Controls);
      Install_SelectAll_Handlers();

      pnlTitle.BackColor = Global.swishGray;
      pnlTitle.ForeColor = Global.logoBlue;
      dgvSearchResults.BackColor = Global.swishGray;
      // Columns are defined in the designer and bound by DataPropertyName, so the grid must not
      // add a column for every property of the bound result objects.
      dgvSearchResults.AutoGenerateColumns = false;
      tabSearch.BackColor = Global.swishBlue;

      bwSearch.WorkerReportsProgress = true;
      bwSearch.WorkerSupportsCancellation = true;

      cmbPaymentType.Items.Clear();
      // Each filter list opens with an ALL entry whose value is a single space, the same value
      // selected_payment_type, selected_trans_type and selected_result start with.
      cmbPaymentType.Items.Add(new cComboboxItem("ALL", " "));
      cmbPaymentType.Items.Add(new cComboboxItem("CREDIT", "Credit"));
      cmbPaymentType.Items.Add(new cComboboxItem("CHECK", "Check"));
      cmbPaymentType.Items.Add(new cComboboxItem("GIFT CARD", "Gift"));
      cmbPaymentType.Items.Add(new cComboboxItem("LOYALTY", "Loyalty"));
      cmbPaymentType.Items.Add(new cComboboxItem("EBT", "EBT"));
      // Setting SelectedIndex fires the selection handlers, which copy the item's Value into the
      // matching selected_* field that the search request sends.
      this.cmbPaymentType.SelectedIndex = 0;

      cmbTransType.Items.Clear();
      cmbTransType.Items.Add(new cComboboxItem("ALL", " "));
      cmbTransType.Items.Add(new cComboboxItem("SALE", "SALE"));
      cmbTransType.Items.Add(new cComboboxItem("AUTH", "AUTH"));
      cmbTransType.Items.Add(new cComboboxItem("FORCE", "FORCE"));
      cmbTransType.Items.Add(new cComboboxItem("CREDIT", "CREDIT"));
      cmbTransType.Items.Add(new cComboboxItem("VOID", "VOID"));
      cmbTransType.Items.Add(new cComboboxItem("TIPEDIT", "TIPEDIT"));
      cmbTransType.Items.Add(new cComboboxItem("UPDATE", "UPDATE"));
      cmbTransType.Items.Add(new cComboboxItem("CASHADVANCE", "CASHADVANCE"));
      cmbTransType.Items.Add(new cComboboxItem("OFFLINE", "OFFLINE"));
      cmbTransType.Items.Add(new cComboboxItem("OFFLINEAUTH", "OFFLINEAUTH"));
      cmbTransType.Items.Add(new cComboboxItem("OFFLINEFORCE", "OFFLINEFORCE"));
      cmbTransType.Items.Add(new cComboboxItem("IDFREE", "IDFREE"));
      cmbTransType.Items.Add(new cComboboxItem("FM1", "FM1"));
      cmbTransType.Items.Add(new cComboboxItem("FM2", "FM2"));
      cmbTransType.Items.Add(new cComboboxItem("DL", "DL"));
      cmbTransType.Items.Add(new cComboboxItem("DLCHECKNO", "DLCHECKNO"));
      cmbTransType.Items.Add(new cComboboxItem("COD", "COD"));
      cmbTransType.Items.Add(new cComboboxItem("RETURN", "RETURN"));
      cmbTransType.Items.Add(new cComboboxItem("ACTIVATE", "ACTIVATE"));
      cmbTransType.Items.Add(new cComboboxItem("ADD", "ADD"));
      cmbTransType.Items.Add(new cComboboxItem("BALANCE", "BALANCE"));
      cmbTransType.Items.Add(new cComboboxItem("REPLACE", "REPLACE"));
      cmbTransType.Items.Add(new cComboboxItem("DEACTIVATE", "DEACTIVATE"));
      cmbTransType.Items.Add(new cComboboxItem("REDEEM", "REDEM"));
      cmbTransType.Items.Add(new cComboboxItem("EMAIL", "EMAIL"));
      cmbTransType.Items.Add(new cComboboxItem("SMS", "SMS"));
      this.cmbTransType.SelectedIndex = 0;

      cmbResult.Items.Clear();
      cmbResult.Items.Add(new cComboboxItem("ALL", " "));
      cmbResult.Items.Add(new cComboboxItem("APPROVED", "Y"));
      cmbResult.Items.Add(new cComboboxItem("DECLINED", "N"));
      cmbResult.Items.Add(new cComboboxItem("DISALLOWED", "D"));
      cmbResult.Items.Add(new cComboboxItem("ERROR", "E"));
      this.cmbResult.SelectedIndex = 0;

      // DoubleBuffered is a protected property of DataGridView, so it is set through reflection
      // with NonPublic and SetProperty flags, which lets the grid paint through a back buffer.
      typeof(DataGridView).InvokeMember(
         "DoubleBuffered",
         BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
         null,
         dgvSearchResults,
         new object[] { true });
    }


    public int grid_top_padding = 0;
    /// <summary>
    /// Resizing rescales the registered controls and then recomputes the search panel height, which
    /// depends on where the Search button ended up.
    /// </summary>
    private void frmRecentTrx_Resize(object sender, EventArgs e) {
      Resize_Form_Controls(false);
      Adjust_Form_Controls();
    }

    public override void OnBeforeFontChange() {
      base.OnBeforeFontChange();
    }
    public override void OnFontChange() {
      base.OnFontChange();
      Adjust_Form_Controls();
    }

    /// <summary>
    /// Runs each time the form is shown in the main window; it blanks the progress and summary
    /// text, sets up the All Users box, and then starts a search at once.
    /// </summary>
    public override void OnEmbed() {
      base.OnEmbed();

      lblProgress.Text = "";

      lblSales.Text = "";
      lblForces.Text = "";
      lblCredits.Text = "";
      lblVoids.Text = "";
      lblTips.Text = "";

      // Only user types A and K who may view other users get the All Users box, and it starts
      // checked; everyone else has it hidden and unchecked, which keeps their searches limited to
      // their own clerk name.
      if (Global.UserSettings.usertype == "A" || Global.UserSettings.usertype == "K") {
        if (Global.UserSettings.viewotherusers) {
          this.cbkAll.Visible = true;
          this.cbkAll.Checked = true;
        } else {
          this.cbkAll.Visible = false;
          this.cbkAll.Checked = false;
        }
      } else {
        this.cbkAll.Visible = false;
        this.cbkAll.Checked = false;
      }

      Adjust_Form_Controls();
      this.buExportToCsv.Visible = false;

      this.pnlRecentTrx.Visible = true;
      // The hide-voids box is restored from configuration here; btnSearch_Click writes it back
      // before each search.
      cbkHideVoids.Checked = cConfiguration.hide_voids;
      cTransTypeButton.Paint_UnSelected(btnSearch);
      cTransTypeButton.Paint_UnSelected(buExportToCsv);
      this.btnSearch.PerformClick();
    }

    public void Adjust_Form_Controls() {
      // Keeps the search panel just tall enough for the button row plus half a button of margin;
      // for example Top 120 and Height 23 give 120 + trunc(34.5) = 154 pixels.
      this.tabSearch.Height = btnSearch.Top + (int)Math.Truncate(this.btnSearch.Height * 1.5);
    }


    /// <summary>
    /// The same button starts and cancels a search: its text switches to Cancel while the worker
    /// runs and back to Search when the worker ends.
    /// </summary>
    private void btnSearch_Click(object sender, EventArgs e) {
      if (btnSearch.Text == "Search") {
        btnSearch.Text = "Cancel";
        // Every counter and flag the worker and progress handler share is reset here, before the
        // worker starts, because they keep their values from the previous run.
        isGettingRecordCount = true;
        isDisplayFirstTime = true;
        isMoreThanMaxSearchRecords = false;
        totalRecordsToRetrieve = 0;
        numberOfRecordsRetrieved = 0;
        totalRecordCount = 0;
        doNotDrawOverProgress = false;

        dgvSearchResults.DataSource = null;
        lastGateId = 0;
        list.Clear();

        lblSales.Visible = false;
        lblTips.Visible = false;
        lblVoids.Visible = false;
        lblForces.Visible = false;
        lblCredits.Visible = false;

        // The worker reads cConfiguration.hide_voids rather than the checkbox, so the setting is
        // stored and saved before the worker starts.
        cConfiguration.hide_voids = cbkHideVoids.Checked;
        cUtilities.SaveWithoutBackup("", true);

        // A second start while the worker is still busy is skipped; the button text has already
        // changed to Cancel in that case.
        if(!bwSearch.IsBusy) {
          bwSearch.RunWorkerAsync();
        }
      } else {
        if(bwSearch.WorkerSupportsCancellation == true) {
          // Cancel only sets CancellationPending; the worker stops before its next page request,
          // and a page already in progress finishes first.
          bwSearch.CancelAsync();
        }
      }
    }

    /// <summary>
    /// Empties the grid and the shared list and resets the three filter values to the single-space
    /// ALL value; the combo boxes themselves keep their current selection.
    /// </summary>
    public void ClearResults() {
      dgvSearchResults.DataSource = null;
      lastGateId = 0;
      list.Clear();

      selected_payment_type = " ";
      selected_trans_type = " ";
      selected_result = " ";

      lblSales.Visible = false;
      lblTips.Visible = false;
      lblVoids.Visible = false;
      lblForces.Visible = false;
      lblCredits.Visible = false;
      buExportToCsv.Visible = false;
    }

    /// <summary>
    /// Page size for each gateway request; a page of exactly this many rows is what tells the
    /// worker another page may follow.
    /// </summary>
    const int maxRecordsToGet = 100;
    int numberOfRecordsRetrieved;
    /// <summary>
    /// Paging cursor: the gateid of the last row copied from the most recent page, or 0 before any
    /// page has been read.
    /// </summary>
    int lastGateId;
    /// <summary>
    /// True only for the first, count-only request of a search; GetNextMaxCountRecords clears it
    /// once the count succeeds.
    /// </summary>
    bool isGettingRecordCount;
    bool isDisplayFirstTime;
    /// <summary>
    /// Record total for the progress display, taken from the count request and capped at
    /// MaxSearchRecords by the progress handler.
    /// </summary>
    int totalRecordsToRetrieve;
    bool isMoreThanMaxSearchRecords;

    public string selected_payment_type = " ";
    public string selected_trans_type = " ";
    public string selected_result = " ";

    /// <summary>
    /// Builds one search request from the form's fields, sends it, and either stores the record
    /// count or appends the returned rows to list, returning how many rows this call added (0 for a
    /// count request or a failed reply).
    /// </summary>
    private int GetNextMaxCountRecords() {
      TaldeTo.Reports Wrq = new TaldeTo.Reports();

      Wrq.transURL = cConfiguration.TaldeTo_Trans_URL;
      Wrq.statsURL = cConfiguration.TaldeTo_Stats_URL;

      Wrq.UsePreconfigProxy = false;
      Wrq.Proxy = Global.GetProxy();

      TaldeTo.Reports.SearchTransactionsRequest SearchTransactionsRequest = new TaldeTo.Reports.SearchTransactionsRequest();
      TaldeTo.Reports.SearchTransactionsReply SearchTransactionsReply = new TaldeTo.Reports.SearchTransactionsReply();

      SearchTransactionsRequest.username = cConfiguration.TaldeTo_Gateway_Username;
      SearchTransactionsRequest.password = cConfiguration.TaldeTo_Gateway_Password;
      SearchTransactionsRequest.recordcountonly = isGettingRecordCount;

      // An unchecked date picker sends an empty date, leaving that end of the range open; a
      // checked one sends only the date part as yyyy-MM-dd.
      if (dtStartDate.Checked == true) {
        SearchTransactionsRequest.startdate = dtStartDate.Value.Date.ToString("yyyy-MM-dd");
      } else {
        SearchTransactionsRequest.startdate = string.Empty;
      }
      if (dtEndDate.Checked == true) {
        SearchTransactionsRequest.enddate = dtEndDate.Value.Date.ToString("yyyy-MM-dd");
      } else {
        SearchTransactionsRequest.enddate = string.Empty;
      }

      string sClerkName = string.Empty;

      // Clerk filter: A and K users with All Users checked send an empty clerk name, unchecked
      // they send ADMIN when the gateway user name equals the current client id and otherwise that
      // user name; all other user types always send their own gateway user name.
      if (Global.UserSettings.usertype == "A" || Global.UserSettings.usertype == "K") {
        if (cbkAll.Checked == false) {
          if (cConfiguration.TaldeTo_Gateway_Username == Global.Current_Client_Id) {
            sClerkName = "ADMIN";
          } else {
            sClerkName = cConfiguration.TaldeTo_Gateway_Username;
          }
        } else {
          sClerkName = string.Empty;
        }
      } else {
        sClerkName = cConfiguration.TaldeTo_Gateway_Username;
      }

      // With no current site the request carries client and site id 0.
      if (Global.Current_Site != null) {
        SearchTransactionsRequest.clientid = Global.Current_Site.clientid;
        SearchTransactionsRequest.siteid = Global.Current_Site.siteid;
      } else {
        SearchTransactionsRequest.clientid = 0;
        SearchTransactionsRequest.siteid = 0;
      }

      SearchTransactionsRequest.firstname = txtFirstName.Text;
      SearchTransactionsRequest.lastname = txtLastName.Text;
      SearchTransactionsRequest.city = string.Empty;
      SearchTransactionsRequest.state = string.Empty;
      SearchTransactionsRequest.zip = string.Empty;
      SearchTransactionsRequest.email = string.Empty;
      SearchTransactionsRequest.amount = txtAmount.Text;
      SearchTransactionsRequest.clienttransref = txtInvoice.Text;
      SearchTransactionsRequest.cardnumber = string.Empty;
      SearchTransactionsRequest.cardid = string.Empty;
      SearchTransactionsRequest.cardpart = txtLastFourDigits.Text;
      SearchTransactionsRequest.clerkname = sClerkName;
      SearchTransactionsRequest.paymenttype = this.selected_payment_type;
      SearchTransactionsRequest.transtype = this.selected_trans_type;

      SearchTransactionsRequest.approved = this.selected_result;

      // The next page begins one below the last gateid received, combined with reverseorder; 0 is
      // sent for the first page.
      SearchTransactionsRequest.gateid = lastGateId == 0 ? 0 : lastGateId - 1;

      // A numeric ticket number replaces the paging cursor with that gateid, and any nonblank
      // ticket text limits the request to one record.
      int iGateId = cUtilities.safe_str_to_int(txtTicket.Text, 0);
      if (iGateId != 0) {
        SearchTransactionsRequest.gateid = iGateId;
      }

      SearchTransactionsRequest.reverseorder = "yes";
      SearchTransactionsRequest.hide_voids = cConfiguration.hide_voids ? "yes" : "";

      // The count request asks for 0 records; page requests ask for 100.
      SearchTransactionsRequest.maxrecords = isGettingRecordCount ? 0 : maxRecordsToGet;

      if (string.IsNullOrWhiteSpace(txtTicket.Text) == false) {
        SearchTransactionsRequest.maxrecords = 1;
      }

      Wrq.debug = true;
      int countRecords = 0;

      SearchTransactionsReply = Wrq.SearchTransactions(SearchTransactionsRequest, 180);

      // If the count request fails, isGettingRecordCount stays true, so the next pass asks for a
      // count again, adds no rows and returns 0, which ends the worker loop.
      if (SearchTransactionsReply.response.ToUpper() == "SUCCESS") {
        string recordCount = SearchTransactionsReply.recordcount;

        if (!isGettingRecordCount) {

          foreach (var trans in SearchTransactionsReply.transactions) {
            countRecords++;
            // The generated mapper copies the gateway transaction's like-named properties onto cSearchResult.
            cSearchResult resultTransaction = trans.ToSearchResult();
            // The site name for display is looked up in Global.Sites by the row's siteid.
            resultTransaction.siteName = Global.Sites.Values.Where(x => x.siteid == resultTransaction.siteid).FirstOrDefault().sitename;
            list.Add(resultTransaction);
            // The cursor moves with each row, so after the loop it holds the gateid of the page's
            // final row.
            lastGateId = trans.gateid;
          }
        } else {
          isGettingRecordCount = false;
          totalRecordsToRetrieve = cUtilities.safe_str_to_int(recordCount, 0);
        }
      } else {
        FlatDialog.Announcement("Unable to contact gateway.  " + SearchTransactionsReply.description, "Error", 0, 0, 0);
      }

      return countRecords;
    }




    /// <summary>
    /// Header clicks (row -1) and row-header clicks (column -1) are ignored.
    /// </summary>
    private void dgvSearchResults_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e) {
      if (e.RowIndex >= 0 && e.ColumnIndex >= 0) {
        ObjectView<cSearchResult> objectView = (ObjectView<cSearchResult>)dgvSearchResults.Rows[e.RowIndex].DataBoundItem;

        Global.SelectedSearchTransaction = objectView.Object;

        // Reads every public property of the selected result into name/value strings, with null
        // values becoming empty strings.
        var properties = Global.SelectedSearchTransaction.GetType()
                .GetProperties().Select(x => x).ToDictionary(x => x.Name, x => x.GetGetMethod().Invoke(Global.SelectedSearchTransaction, null) == null ? "" : x.GetGetMethod().Invoke(Global.SelectedSearchTransaction, null).ToString());


        Dictionary<string, string> result = new Dictionary<string, string>();
        // The detail dialog shows one entry per grid column whose DataPropertyName is a property
        // name, keyed by the header text; for example the Amount column shows the amountValue
        // property.
        foreach (var column in dgvSearchResults.Columns) {
          if (properties.Keys.Contains(((DataGridViewColumn)column).DataPropertyName)) {
            result.Add(((DataGridViewColumn)column).HeaderText, properties[((DataGridViewColumn)column).DataPropertyName]);
          }
        }

        // The dialog's four button slots are VPOS, Receipt, Recur and Cancel; an empty string
        // leaves that slot out while the returned index still counts from the first slot.
        List<string> buttons = null;

        string siteid_for_selected_trx = Global.GetSiteIdFromGateId(Global.SelectedSearchTransaction.gateid.ToString());

        cSite site_for_selected_trx = Global.FindSite(siteid_for_selected_trx);
        // A site that can't be found is treated as type S, which never offers the Recur slot.
        string site_type = (site_for_selected_trx == null) ? "S" : site_for_selected_trx.sitetype; // default to Store

        if (site_type == "E") {
          if (Global.SelectedSearchTransaction.approved.ToUpper().Trim() == "Y") {
            cUtilities.Log("Approved Trx On Enterprise Site : Offering All 4 Options for GateId:" + Global.SelectedSearchTransaction.gateid.ToString() + " SiteId:" + siteid_for_selected_trx);
            buttons = new List<string>() { "VPOS", "Receipt", "Recur", "Cancel" };
          } else {
            buttons = new List<string>() { "", "Receipt", "Recur", "Cancel" };
            cUtilities.Log("UnApproved Trx On Enterprise Site : Offering All But VPOS Option for GateId:" + Global.SelectedSearchTransaction.gateid.ToString() + " SiteId:" + siteid_for_selected_trx);
          }
        } else {
          if (Global.SelectedSearchTransaction.approved.ToUpper().Trim() == "Y") {
            buttons = new List<string>() { "VPOS", "Receipt", "", "Cancel" };
            cUtilities.Log("Approved Trx On NonEnterprise Site : Offering All But Recur Option for GateId:" + Global.SelectedSearchTransaction.gateid.ToString() + " SiteId:" + siteid_for_selected_trx);
          } else {
            buttons = new List<string>() { "", "Receipt", "", "Cancel" };
            cUtilities.Log("UnApproved Trx On NonEnterprise Site : Offering Receipt and Cancel Options for GateId:" + Global.SelectedSearchTransaction.gateid.ToString() + " SiteId:" + siteid_for_selected_trx);
          }
        }

        int decision_made = FlatDialog4Btn.ChoiceWithGrid("Ticket# : " + Global.SelectedSearchTransaction.gateid.ToString(), buttons, result, "Transaction Detail", 450, 400, 0);

        // Index 0 is VPOS, 1 Receipt, 2 Recur; Cancel (3) and anything else do nothing.
        switch (decision_made) {
          case 0:
            Global.Previous_Embedded_Form_Name = "";
            // This is a substring test on the pipe-joined text, so a type matches if it appears
            // anywhere in it, such as AUTH or OFFLINE.
            if ("SALE|AUTH|FORCE|OFFLINE|OFFLINEAUTH|OFFLINEFORCE|CREDIT".Contains(Global.SelectedSearchTransaction.transtype.ToUpper())) {
              Global.Current_Trx.GateId = Global.SelectedSearchTransaction.gateid;
            }
            Global.MainForm.LoadPOSFromGateId(Global.SelectedSearchTransaction.gateid, Global.SelectedSearchTransaction.transtype, Global.SelectedSearchTransaction.cardtype);
            break;
          case 1:
            Global.MostRecentGateId = Global.SelectedSearchTransaction.gateid.ToString();
            Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
            Global.ShowForm((int)cGlobal.Forms.RECEIPT, "frmReceipt");
            break;
          case 2:
            // Recur is offered only on E sites, and this check repeats that rule before the
            // recurring form opens as a new recurring entry with status Y.
            if(site_type == "E") {
              Global.MostRecentGateId = Global.SelectedSearchTransaction.gateid.ToString();
              Global.Previous_Embedded_Form_Name = Global.Current_Embedded_Form_Name;
              Global.Gate_Id_for_Recurring = Global.SelectedSearchTransaction.gateid;
              Global.Current_Recur_Id = "0";
              // The recurring setup is flagged as a check payment when the selected row has a
              // nonblank checkid.
              Global.Current_Recur_Is_Check = !String.IsNullOrWhiteSpace(Global.SelectedSearchTransaction.checkid);
              Global.Current_Recur_Status = "Y";
              Global.ShowForm((int)cGlobal.Forms.RECUR_TRANS, "frmRecurTrans");
            }
            break;
          default:
            break;
        }
      }
    }

    /// <summary>
    /// Filled on the worker thread by GetNextMaxCountRecords and read on the UI thread only after
    /// the worker has finished.
    /// </summary>
    cSearchSummary searchSummary;
    List<cSearchResult> list = new List<cSearchResult>();
    /// <summary>
    /// Running number of rows added during the current search; reset by btnSearch_Click.
    /// </summary>
    int totalRecordCount = 0;

    /// <summary>
    /// The first pass is the count, and the loop always goes on after it (the worker counts its own
    /// passes; isDisplayFirstTime is cleared on the UI thread at no set time). After that it goes on only while pages come back full (100) and
    /// the running total is under MaxSearchRecords. With a limit of 500, it stops after five full
    /// pages.
    /// </summary>
    private void bwSearch_DoWork(object sender, DoWorkEventArgs e) {
      BackgroundWorker worker = sender as BackgroundWorker;

      int iRecordCount;
      int passes = 0;
      do {
        // Cancellation is checked once before each request, so the worker never stops partway
        // through a page.
        if (worker.CancellationPending == true) {
          e.Cancel = true;
          break;
        } else {
          iRecordCount = GetNextMaxCountRecords();
          passes++;
          totalRecordCount += iRecordCount;
          // Each pass reports its row count as the progress value; the count pass reports 0, which
          // the progress handler uses to fix the target instead of adding it.
          worker.ReportProgress(iRecordCount);
        }

      } while (passes == 1 ||
               (iRecordCount == maxRecordsToGet && totalRecordCount < Properties.Settings.Default.MaxSearchRecords));


      System.Threading.Thread.Sleep(75);
    }

    bool doNotDrawOverProgress = false;
    /// <summary>
    /// Runs on the UI thread; the first report of a search caps the target, and each later report
    /// adds that page's rows to the running total shown.
    /// </summary>
    private void bwSearch_ProgressChanged(object sender, ProgressChangedEventArgs e) {
      if (isDisplayFirstTime == true) {
        // For example, a count of 730 with MaxSearchRecords 500 gives a target of 500, and the
        // flag makes RunWorkerCompleted warn that the search was cut short.
        if (totalRecordsToRetrieve > Properties.Settings.Default.MaxSearchRecords) {
          isMoreThanMaxSearchRecords = true;
          totalRecordsToRetrieve = Properties.Settings.Default.MaxSearchRecords;
        }
        isDisplayFirstTime = false;
        return;
      } else {
        numberOfRecordsRetrieved += e.ProgressPercentage;
      }

      // Once the worker has completed, this flag keeps any later progress event from overwriting
      // the final count.
      if (!doNotDrawOverProgress) {
        lblProgress.Text = string.Format("{0} / {1}", numberOfRecordsRetrieved, totalRecordsToRetrieve);
      }
    }

    /// <summary>
    /// Also reached after a cancel, which carries no error, so the rows gathered before the cancel
    /// are bound and totalled like a finished search.
    /// </summary>
    private void bwSearch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
      doNotDrawOverProgress = true;
      // An exception thrown in the worker or in GetNextMaxCountRecords arrives here as e.Error;
      // the grid stays empty and the button is reset.
      if (e.Error != null) {
        btnSearch.Text = "Search";
        FlatDialog.Announcement("Search failed.  " + e.Error.Message, "Error", 0, 0, 0);
        return;
      }
      lblProgress.Text = string.Format("{0} / {1}", totalRecordCount, totalRecordsToRetrieve);

      // The grid gets a sorted copy of list, ordered by transDateTime, wrapped in a view whose
      // rows are ObjectView items; the double-click, export and formatting code unwrap rows
      // through that type.
      BindingListView<cSearchResult> bindingList = new BindingListView<cSearchResult>(list.OrderBy(x => x.transDateTime).ToList());
      dgvSearchResults.DataSource = bindingList;

      btnSearch.Text = "Search";

      searchSummary = new cSearchSummary();

      // Each total counts approved rows of one trans type with a nonzero amount; for example
      // approved SALEs of 10.00, 0.00 and 5.50 give 2 sales totalling 15.50, shown in the current
      // culture's currency format.
      var sales = list.Where(trans => trans.approved.ToUpper().Trim() == "Y" && trans.transtype.ToUpper().Trim() == "SALE" && Convert.ToDecimal(trans.amount) != 0.00M);
      searchSummary.numberOfSales = sales.Count();
      searchSummary.salesTotal = sales.Sum(x => Convert.ToDecimal(x.amount));

      var forces = list.Where(trans => trans.approved.ToUpper().Trim() == "Y" && trans.transtype.ToUpper().Trim() == "FORCE" && Convert.ToDecimal(trans.amount) != 0.00M);
      searchSummary.numberOfForces = forces.Count();
      searchSummary.forcesTotal = forces.Sum(x => Convert.ToDecimal(x.amount));

      var voids = list.Where(trans => trans.approved.ToUpper().Trim() == "Y" && trans.transtype.ToUpper().Trim() == "VOID" && Convert.ToDecimal(trans.amount) != 0.00M);
      searchSummary.numberOfVoids = voids.Count();
      searchSummary.voidsTotal = voids.Sum(x => Convert.ToDecimal(x.amount));

      var credits = list.Where(trans => trans.approved.ToUpper().Trim() == "Y" && trans.transtype.ToUpper().Trim() == "CREDIT" && Convert.ToDecimal(trans.amount) != 0.00M);
      searchSummary.numberOfCredits = credits.Count();
      searchSummary.creditsTotal = credits.Sum(x => Convert.ToDecimal(x.amount));

      // Tips come from approved SALE and FORCE rows with a nonzero tip, summing the tip field, not
      // the amount.
      var tips = list.Where(trans => trans.approved.ToUpper().Trim() == "Y" && (trans.transtype.ToUpper().Trim() == "SALE" || trans.transtype.ToUpper().Trim() == "FORCE") && Convert.ToDecimal(trans.tip) != 0.00M);
      searchSummary.numberOfTips = tips.Count();
      searchSummary.tipsTotal = tips.Sum(x => Convert.ToDecimal(x.tip));


      this.lblSales.Text = string.Format("{0} Sales: {1:C2}", searchSummary.numberOfSales, searchSummary.salesTotal);
      this.lblSales.Visible = true;
      this.lblForces.Text = string.Format("{0} Forces: {1:C2}", searchSummary.numberOfForces, searchSummary.forcesTotal);
      this.lblForces.Visible = true;
      this.lblVoids.Text = string.Format("{0} Voids: {1:C2}", searchSummary.numberOfVoids, searchSummary.voidsTotal);
      this.lblVoids.Visible = true;
      this.lblCredits.Text = string.Format("{0} Credits: {1:C2}", searchSummary.numberOfCredits, searchSummary.creditsTotal);
      this.lblCredits.Visible = true;
      this.lblTips.Text = string.Format("{0} Tips: {1:C2}", searchSummary.numberOfTips, searchSummary.tipsTotal);
      this.lblTips.Visible = true;

      if(isMoreThanMaxSearchRecords == true) {
        FlatDialog.Announcement(string.Format("The search returned more than the limit of {0} records.  Your search may need to be refined", Properties.Settings.Default.MaxSearchRecords), "Search", 170, 0, 14);
      }

      // Export appears only when rows were found and the user's settings allow exporting.
      if (list.Count > 0 && Global.UserSettings.export == true) {
        buExportToCsv.Visible = true;
      }
    }

    /// <summary>
    /// Writes the grid's rows, in their current display order, to a CSV with the chosen field names
    /// as the header.
    /// </summary>
    private void buExportToCsv_Click(object sender, EventArgs e) {
      cSearchTransactionReplyFieldSelectorPlus fieldSelectorPlus = new cSearchTransactionReplyFieldSelectorPlus();

      if (!fieldSelectorPlus.Show_DialogBox())
        return;

      SaveFileDialog saveFileDialog1 = new SaveFileDialog();
      saveFileDialog1.DefaultExt = "csv";
      saveFileDialog1.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";

      if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
        return;
      }

      StringBuilder sb = new StringBuilder();

      // The header lists every selected field name, while each data row includes only the selected
      // names that are properties of the result type.
      sb.AppendLine(string.Join(",", fieldSelectorPlus.SelectedFields.Select(h => h)));

      foreach (DataGridViewRow row in dgvSearchResults.Rows) {
        ObjectView<cSearchResult> objectView = (ObjectView<cSearchResult>)row.DataBoundItem;
        cSearchResult trx = objectView.Object;

        var properties = trx.GetType()
                .GetProperties().Select(x => x).ToDictionary(x => x.Name, x => x.GetGetMethod().Invoke(trx, null) == null ? "" : x.GetGetMethod().Invoke(trx, null).ToString());

        var exportEntity = new List<string>();

        foreach (string fieldName in fieldSelectorPlus.SelectedFields) {
          if (properties.Keys.Contains(fieldName)) {
            // Every value is wrapped in double quotes with inner quotes doubled, so 12"x is
            // written as "12""x".
            exportEntity.Add(string.Format("\"{0}\"", properties[fieldName].Replace("\"", "\"\"")));
          }
        }

        sb.AppendLine(string.Join(",", exportEntity.Select(h => h)));
      }

      File.WriteAllText(saveFileDialog1.FileName, sb.ToString());
      MessageBox.Show("Export Complete");
    }

    /// <summary>
    /// Runs the action on the control's UI thread, invoking synchronously when called from another
    /// thread and directly otherwise.
    /// </summary>
    public static void InvokeIfRequired(Control control, Action<Control> action) {
      if (control.InvokeRequired) {
        control.Invoke(new Action(() => action(control)));
      } else {
        action(control);
      }
    }

    /// <summary>
    /// Copies the selected item's Value into selected_payment_type; a null selection or an item of
    /// another type leaves the previous value in place.
    /// </summary>
    private void SavePaymentType(Control cmb) {
      ComboBox comboBox = cmb as ComboBox;
      if (comboBox != null && comboBox.SelectedItem != null) {
        cComboboxItem cb = comboBox.SelectedItem as cComboboxItem;
        if (cb != null) {
          this.selected_payment_type = cb.Value;
        }
      }
    }

    /// <summary>
    /// Wired to both SelectedIndexChanged and SelectedValueChanged, so one change can store the
    /// same value twice with no further effect.
    /// </summary>
    private void cmbPaymentType_SelectedIndexChanged(object sender, EventArgs e) {
      InvokeIfRequired(this.cmbPaymentType, SavePaymentType);
    }

    private void SaveTransType(Control cmb) {
      ComboBox comboBox = cmb as ComboBox;
      if (comboBox != null && comboBox.SelectedItem != null) {
        cComboboxItem cb = comboBox.SelectedItem as cComboboxItem;
        if (cb != null) {
          this.selected_trans_type = cb.Value;
        }
      }
    }

    private void cmbTransType_SelectedIndexChanged(object sender, EventArgs e) {
      InvokeIfRequired(this.cmbTransType, SaveTransType);
    }

    private void SaveResult(Control cmb) {
      ComboBox comboBox = cmb as ComboBox;
      if (comboBox != null && comboBox.SelectedItem != null) {
        cComboboxItem cb = comboBox.SelectedItem as cComboboxItem;
        if (cb != null) {
          this.selected_result = cb.Value;
        }
      }
    }

    private void cmbResult_SelectedIndexChanged(object sender, EventArgs e) {
      InvokeIfRequired(this.cmbResult, SaveResult);
    }

    /// <summary>
    /// Runs for every cell painted, so each cell of a row reapplies the same row-wide font:
    /// strikeout when the row's voided text reads as true, regular otherwise, in the grid's current
    /// font size.
    /// </summary>
    private void dgvSearchResults_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
        //strikethrough applied to entire row when voided
        if (cConfiguration.displayStrikeThroughOnVOID.Equals(true)) {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0) {
                ObjectView<cSearchResult> objectView = (ObjectView<cSearchResult>)dgvSearchResults.Rows[e.RowIndex].DataBoundItem;
                cSearchResult searchResult = objectView.Object;

                // A voided value that is not a recognised boolean is treated as not voided.
                if (cUtilities.safe_str_to_bool(searchResult.voided, false)) {
                    DataGridViewCellStyle cs = new DataGridViewCellStyle();
                    cs.Font = new System.Drawing.Font(dgvSearchResults.Font.OriginalFontName, dgvSearchResults.Font.SizeInPoints, FontStyle.Strikeout);
                    this.dgvSearchResults.Rows[e.RowIndex].DefaultCellStyle.ApplyStyle(cs);
                } else {
                    DataGridViewCellStyle cs = new DataGridViewCellStyle();
                    cs.Font = new System.Drawing.Font(dgvSearchResults.Font.OriginalFontName, dgvSearchResults.Font.SizeInPoints, FontStyle.Regular);
                    this.dgvSearchResults.Rows[e.RowIndex].DefaultCellStyle.ApplyStyle(cs);
                }
            }
        }
    }

  }
}
