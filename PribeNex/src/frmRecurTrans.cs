/*
 * Shows one ticket's recurring runs in the lower grid and its schedule as a single row in the
 * upper grid, reloading both each time the form is embedded. The ticket, the card or check choice,
 * the status filter and the site come from the shared cGlobal state. LoadRecurTrans fetches the
 * runs first, then passes the first run's schedule id to LoadSchedule as a fallback. LoadSchedule
 * stores the id of the schedule it shows back into Global.Current_Recur_Id. A failed runs request
 * puts the service's response and description in the maroon label and unbinds both grids.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VelriDor;

namespace PribeNex
{
    /// <summary>
    /// Shows the recurring schedule of the transaction chosen in the recent-transactions screen
    /// (Global.Gate_Id_for_Recurring) and lists its runs, card or check as Global.Current_Recur_Is_Check says.
    /// </summary>
    public class frmRecurTrans : frmEmbeddableForm
    {
        /// <summary>
        /// A height of 72 leaves room for the header and one row, which is all LoadSchedule ever
        /// binds.
        /// </summary>
        public DataGridView dgvRecurring = new DataGridView { Name = "dgvRecurring", Dock = DockStyle.Top, Height = 72, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
        public DataGridView dgvRecurTrans = new DataGridView { Name = "dgvRecurTrans", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells };
        public Label lblTitle = new Label { Name = "lblTitle", Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleLeft };
        public Label lblError = new Label { Name = "lblError", Dock = DockStyle.Bottom, Height = 24, ForeColor = Color.Maroon };
        public Button btnClose = new Button { Name = "btnClose", Text = "Close", Dock = DockStyle.Bottom, Height = 32 };

        public frmRecurTrans(cGlobal global)
        {
            Global = global;
            BackColor = Color.White;
            // WinForms lays out docked controls from the last added to the first, so the Fill grid
            // is added first and takes only the space left by the button, error label, title and
            // schedule grid.
            Controls.Add(dgvRecurTrans);
            Controls.Add(dgvRecurring);
            Controls.Add(lblTitle);
            Controls.Add(lblError);
            Controls.Add(btnClose);
            // Falls back to frmRecentTrx when no previous embedded form name is recorded.
            btnClose.Click += (s, e) => Global.ShowForm((int)cGlobal.Forms.RECUR_TRANS, string.IsNullOrEmpty(Global.Previous_Embedded_Form_Name) ? "frmRecentTrx" : Global.Previous_Embedded_Form_Name);
        }

        public override void OnEmbed()
        {
            // Reloading on every embed makes the grids follow whichever ticket Global names at
            // that moment, not the one shown last time.
            LoadRecurTrans();
        }

        /// <summary>Asks the recurring-billing service for the runs, whose rows fill the lower grid, then for the schedule.</summary>
        public void LoadRecurTrans()
        {
            lblTitle.Text = "Recurring " + (Global.Current_Recur_Is_Check ? "check" : "card") + " transactions of ticket " + Global.Gate_Id_for_Recurring;
            // Cleared first, so an error from an earlier load does not stay on screen after a
            // successful one.
            lblError.Text = "";
            // VelriDor appends "/recurring/..." to the URL, so a configured trailing slash is dropped.
            cVelriDor velridor = new cVelriDor { TransURL = cConfiguration.TaldeTo_Trans_URL.TrimEnd('/'), StatsURL = cConfiguration.TaldeTo_Stats_URL.TrimEnd('/'), Proxy = Global.GetProxy(), UsePreconfigProxy = cConfiguration.proxy_preconfig };
            // Passed as the last request argument on both the check and the card path.
            string approved = Global.Current_Recur_Status;
            IList rows;
            string response, description;
            // The check and card paths use different request and reply types, but each sets
            // response, description and rows, so the code after the branch is shared.
            if (Global.Current_Recur_Is_Check)
            {
                // With no selected search transaction, the check id is sent as an empty string.
                var request = new cGetRecurCheckTransRequest(Global.Gate_Id_for_Recurring.ToString(), cConfiguration.TaldeTo_Gateway_Username, Global.Current_Client_Id, cConfiguration.TaldeTo_Gateway_Password,
                    Global.Current_Site_Id, Global.SelectedSearchTransaction == null ? "" : Global.SelectedSearchTransaction.checkid, "", approved);
                var reply = velridor.GetRecurCheckTrans(request);
                response = reply.Response; description = reply.Description; rows = reply.TblRecurringCheckTransactions;
            }
            else
            {
                var request = new cGetRecurTransRequest(Global.Gate_Id_for_Recurring.ToString(), cConfiguration.TaldeTo_Gateway_Username, Global.Current_Client_Id, cConfiguration.TaldeTo_Gateway_Password,
                    Global.Current_Site_Id, Global.SelectedSearchTransaction == null ? "" : Global.SelectedSearchTransaction.cardid, "", approved);
                var reply = velridor.GetRecurTrans(request);
                response = reply.Response; description = reply.Description; rows = reply.TblRecurringTransactions;
            }
            // The comparison ignores case, and a null response counts as a failure.
            if ((response ?? "").ToUpper() != "SUCCESS")
            {
                lblError.Text = (response + " " + description).Trim();
                dgvRecurTrans.DataSource = null;
                dgvRecurring.DataSource = null;
                return;
            }
            // The columns come from the public fields and properties of the first run, as built by
            // ToTable.
            dgvRecurTrans.DataSource = ToTable(rows);
            // The schedule id passed on is the first RecurId that is not an empty string, or null
            // when the runs offer none.
            LoadSchedule(velridor, rows.Cast<cTblRecurringTransaction>().Select(r => r.RecurId).FirstOrDefault(id => id != ""));
        }

        /// <summary>The schedule set up on the ticket itself, else the one its first run names; one row in the upper grid.</summary>
        private void LoadSchedule(cVelriDor velridor, string runRecurId)
        {
            // Fetches the schedules matching Current_Recur_Id with the "ALL" filter, and then
            // picks the one set up on this ticket.
            var all = velridor.GetRecurring(new cGetRecurringRequest(Global.Current_Recur_Id, cConfiguration.TaldeTo_Gateway_Username, Global.Current_Client_Id, cConfiguration.TaldeTo_Gateway_Password,
                Global.Current_Site_Id, "", "", "ALL", "", "", ""));
            // The ticket is matched as text, e.g. gate id 4711 matches Ticket "4711" only.
            cTblRecurring schedule = all.TbleRecurrings.FirstOrDefault(r => r.Ticket == Global.Gate_Id_for_Recurring.ToString());
            // The single-record lookup runs only when no schedule is tied to the ticket and a run
            // named a schedule id.
            if (schedule == null && runRecurId != null)
            {
                var one = velridor.GetSingleRecurringRecord(new cGetSingleRecurringRecordRequest(runRecurId, cConfiguration.TaldeTo_Gateway_Username, Global.Current_Client_Id, cConfiguration.TaldeTo_Gateway_Password, Global.Current_Site_Id));
                // Only a reply with a count of exactly 1 is used; any other count shows the
                // reply's response and description, and the upper grid stays empty.
                if (one.count == 1) schedule = one.recurring;
                else lblError.Text = (one.Response + " " + one.Description).Trim();
            }
            if (schedule != null) Global.Current_Recur_Id = schedule.RecurId;
            // An empty array yields a table with no columns, so the upper grid shows nothing.
            dgvRecurring.DataSource = ToTable(schedule == null ? new cTblRecurring[0] : new[] { schedule });
        }

        /// <summary>One column per public field or property of the rows.</summary>
        private static DataTable ToTable(IList rows)
        {
            DataTable table = new DataTable();
            // Null or empty input returns a table without columns, because there is no row to take
            // the member list from.
            if (rows == null || rows.Count == 0) return table;
            // Every row is read through the members of the first row's runtime type.
            Type type = rows[0].GetType();
            MemberInfo[] members = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>()
                .Concat(type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0)).ToArray();
            foreach (MemberInfo m in members) table.Columns.Add(m.Name);
            foreach (object row in rows)
                table.Rows.Add(members.Select(m => (object)Convert.ToString(m is FieldInfo ? ((FieldInfo)m).GetValue(row) : ((PropertyInfo)m).GetValue(row, null))).ToArray());
            return table;
        }
    }
}
