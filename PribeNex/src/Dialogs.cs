/*
 * Builds the program's modal dialogs on a shared white base form. The base form supplies window
 * dragging, a two-column label and input grid, an OK and Cancel bar, and title, size and font
 * setup. Each dialog creates its controls in its constructor and exposes them as public fields, so
 * callers fill or read them around ShowDialog. The processing dialog sends Cancel to the relay or
 * to the local device, and it holds back its own disposal until its modal loop has returned. The
 * countdown dialog drives a one-second timer through caller-supplied display and test delegates,
 * and the field selector lists the writable properties of cSearchResult.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanbeNix;

namespace PribeNex
{
    /// <summary>
    /// Base of the program's white, borderless dialogs: the window is dragged by the controls
    /// handed to Form_Movement_Handle.
    /// </summary>
    public class WhiteMetroForm : Form
    {
        /// <summary>
        /// Mouse position inside the handle control when the left button went down; each MouseMove
        /// shifts the form by how far the cursor has moved from this point.
        /// </summary>
        private Point dragStart;
        /// <summary>
        /// Set only by a left-button press on a handle and cleared by any button release, so other
        /// buttons never start a drag.
        /// </summary>
        private bool dragging;

        /// <summary>
        /// The parameterless form is borderless.
        /// </summary>
        public WhiteMetroForm() : this(true) { }

        /// <summary>
        /// Every dialog in this file passes false and then calls SizeAndFont, which sets
        /// FixedDialog, so none of them ends up borderless.
        /// </summary>
        public WhiteMetroForm(bool borderless)
        {
            BackColor = Color.White;
            if (borderless) FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Several controls can be passed in turn; they all share the one dragging flag and start
        /// point. A null handle is ignored.
        /// </summary>
        public void Form_Movement_Handle(Control handle)
        {
            if (handle == null) return;
            handle.MouseDown += (s, e) => { if (e.Button == MouseButtons.Left) { dragging = true; dragStart = e.Location; } };
            handle.MouseUp += (s, e) => dragging = false;
            // e.X and e.Y are relative to the handle, which moves with the form, so the cursor
            // returns to dragStart after each step. For example, with dragStart at (10,5) and the
            // mouse at (14,5), the form moves 4 pixels right.
            handle.MouseMove += (s, e) => { if (dragging) Location = new Point(Left + e.X - dragStart.X, Top + e.Y - dragStart.Y); };
        }

        /// <summary>Adds a label and its input as one row of a two-column layout.</summary>
        protected static T Row<T>(TableLayoutPanel grid, Label label, string caption, T input) where T : Control
        {
            label.Text = caption;
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            input.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            // The current RowCount is used as the new row's index and is then increased, so rows
            // appear in the order of the calls.
            grid.Controls.Add(label, 0, grid.RowCount);
            grid.Controls.Add(input, 1, grid.RowCount);
            grid.RowCount++;
            // The input is returned so that the caller can keep setting it up, as the hotel dialog
            // does with its extra-charges line.
            return input;
        }

        protected static TableLayoutPanel Grid(Control parent)
        {
            var grid = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(10) };
            // The first column fits the widest caption, and the second column takes all of the
            // remaining width.
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            // WinForms docks controls in reverse order of addition, so a Bottom bar added after
            // this Fill grid is placed first and the grid fills what is left. This is why OkCancel
            // is called after Grid.
            parent.Controls.Add(grid);
            return grid;
        }

        protected FlowLayoutPanel OkCancel(string ok = "OK", string cancel = "Cancel")
        {
            // Right-to-left flow puts the first button added (Cancel) at the right edge, with OK
            // to its left.
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            var btnCancel = new Button { Text = cancel, DialogResult = DialogResult.Cancel, AutoSize = true };
            var btnOk = new Button { Text = ok, DialogResult = DialogResult.OK, AutoSize = true };
            bar.Controls.Add(btnCancel);
            bar.Controls.Add(btnOk);
            Controls.Add(bar);
            // Enter presses OK and Escape presses Cancel; each button's DialogResult closes the
            // modal dialog with that result.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            return bar;
        }

        /// <summary>
        /// A height, width or font size of zero or less selects the fallback. For example, ("X", 0,
        /// 500, 0, 200, 420) gives height 200, width 500 and the configured font size.
        /// </summary>
        protected void SizeAndFont(string title, int height, int width, double fontsize, int dflt_height, int dflt_width)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Height = height > 0 ? height : dflt_height;
            Width = width > 0 ? width : dflt_width;
            double size = fontsize > 0 ? fontsize : cConfiguration.Font_Size;
            // When the configured size is also zero or less, the inherited font stays as it is;
            // otherwise only the size changes and the family is kept.
            if (size > 0) Font = new Font(Font.FontFamily, (float)size);
        }
    }

    /// <summary>
    /// Shows the pinpad's progress while a transaction runs on a device or through the relay;
    /// Cancel stops the running transaction.
    /// </summary>
    public class frmProcessingStatus : WhiteMetroForm
    {
        public cGlobal Global;
        public ObteVex.Hardware Hardware;
        /// <summary>
        /// When true, Cancel goes to the relay object in POSVPN instead of Hardware.
        /// </summary>
        public bool isPOSVPN = false;
        public ElleLio POSVPN;
        public bool AllowClosing = false;
        public Label lblStatus = new Label();
        public Button btnCancel = new Button();
        public Button btnCheck = new Button();

        /// <summary>
        /// ControlBox is turned off and Cancel carries no DialogResult, so this dialog is closed
        /// only by code, not by the user.
        /// </summary>
        public frmProcessingStatus(cGlobal global, ObteVex.Hardware hardware, bool allow_cancel, string message, int height, int width, double fontsize) : base(false)
        {
            Global = global;
            Hardware = hardware;
            SizeAndFont("Processing", height, width, fontsize, 200, 420);
            ControlBox = false;
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.TextAlign = ContentAlignment.MiddleCenter;
            // A null or empty message shows the default pinpad prompt.
            lblStatus.Text = string.IsNullOrEmpty(message) ? "Follow the instructions on the pinpad" : message;
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            btnCancel.Text = "Cancel";
            btnCancel.AutoSize = true;
            // Cancel is shown only when the caller allows cancelling.
            btnCancel.Visible = allow_cancel;
            btnCancel.Click += (s, e) => CancelTransaction();
            btnCheck.Text = "Pay by Check";
            btnCheck.AutoSize = true;
            // Starts hidden; when shown, it runs the same cancellation as Cancel.
            btnCheck.Visible = false;
            btnCheck.Click += (s, e) => CancelTransaction();
            bar.Controls.Add(btnCancel);
            bar.Controls.Add(btnCheck);
            // The Fill label is added before the Bottom bar, so the bar is docked first and the
            // label gets the remaining space.
            Controls.Add(lblStatus);
            Controls.Add(bar);
        }

        /// <summary>Status callback of the device and relay calls; it may come from a worker thread.</summary>
        public void UpdateStatusLabel(string status)
        {
            // Updates that arrive after the dialog is disposed are dropped.
            if (IsDisposed) return;
            // BeginInvoke queues the update on the UI thread without making the worker wait. If
            // the window handle is not available, InvalidOperationException is swallowed and that
            // status is lost.
            if (InvokeRequired) { try { BeginInvoke(new Action<string>(UpdateStatusLabel), status); } catch (InvalidOperationException) { } return; }
            lblStatus.Text = status;
        }

        private void CancelTransaction()
        {
            UpdateStatusLabel("Cancelling...");
            if (isPOSVPN)
            {
                // A cancel request can be sent only once the asynchronous transaction reply
                // exists, because its guid names the transaction to stop; before that, Cancel only
                // changes the label.
                if (POSVPN != null && POSVPN.ProcessTransactionAsyncInternalReply != null)
                {
                    var r = new NorlaZa.DeviceCancelTransactionRequest();
                    r.guid = POSVPN.ProcessTransactionAsyncInternalReply.guid;
                    r.vpn_username = cConfiguration.TaldeTo_Gateway_Username;
                    r.vpn_password = cConfiguration.TaldeTo_Gateway_Password;
                    POSVPN.CancelTransaction(r);
                }
            }
            else if (Hardware != null)
            {
                Hardware.TransactionCancel();
            }
        }

        // GetResults closes and disposes this dialog from inside its own ShowDialog loop; under Mono that loop
        // never ends once the form is gone, so the dispose waits until ShowDialog has returned.
        private bool disposeAfterDialog;

        /// <summary>
        /// This hides Form.ShowDialog rather than overriding it, so the deferred dispose works only
        /// when the call is made through an frmProcessingStatus reference.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            var result = base.ShowDialog();
            if (disposeAfterDialog) Dispose();
            return result;
        }

        protected override void Dispose(bool disposing)
        {
            // A managed dispose during the modal loop is only recorded here; ShowDialog performs
            // it after the loop returns. A finalizer call (disposing false) goes straight through.
            if (disposing && Modal) { disposeAfterDialog = true; return; }
            base.Dispose(disposing);
        }
    }

    /// <summary>Lodging details of a hotel charge (see Hotel.GetExtraFields).</summary>
    public class frmDialogHotel : WhiteMetroForm
    {
        /// <summary>
        /// Public so that the caller can prefill and read the values around ShowDialog.
        /// </summary>
        public TextBox txtFolioNumber = new TextBox(), txtRoomNumber = new TextBox(), txtRoomRate = new TextBox(), txtRoomRateTax = new TextBox(),
            txtRoomTax = new TextBox(), txtNonRoomCharge = new TextBox(), txtRoomAmount = new TextBox(), txtCustomerCode = new TextBox(), txtDays = new TextBox();
        public Label lblFolioNumber = new Label(), lblRoomNumber = new Label(), lblCheckInDate = new Label(), lblCheckInTime = new Label(), lblCheckOutDate = new Label(),
            lblCheckOutTime = new Label(), lblRoomRate = new Label(), lblRoomRateTax = new Label(), lblRoomTax = new Label(), lblChargeType = new Label(),
            lblSpecialProgramCode = new Label(), lblNonRoomCharge = new Label(), lblRoomAmount = new Label(), lblDays = new Label(), lblCustomerCode = new Label(),
            lblPrestigiousIndicator = new Label(), lblExtras = new Label();
        public ComboBox cmbCheckInMonth, cmbCheckInDay, cmbCheckInYear, cmbCheckInHour, cmbCheckInMinute, cmbCheckInAMPM,
            cmbCheckOutMonth, cmbCheckOutDay, cmbCheckOutYear, cmbCheckOutHour, cmbCheckOutMinute, cmbCheckOutAMPM,
            cmbChargeType, cmbSpecialProgramCode, cmbPrestigiousIndicator;
        public FlowLayoutPanel pnlCheckInDate, pnlCheckInTime, pnlCheckOutDate, pnlCheckOutTime;
        public CheckBox chkRestaurant = new CheckBox { Text = "Restaurant" }, chkMiniBar = new CheckBox { Text = "Mini Bar" }, chkOther = new CheckBox { Text = "Other" },
            chkGiftShop = new CheckBox { Text = "Gift Shop" }, chkTelephone = new CheckBox { Text = "Telephone" }, chkLaundry = new CheckBox { Text = "Laundry" };

        /// <summary>
        /// Preselects the first item so that a value is always chosen; an empty list leaves nothing
        /// selected.
        /// </summary>
        private static ComboBox Combo(IEnumerable<string> items)
        {
            var c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 60 };
            c.Items.AddRange(items.Cast<object>().ToArray());
            if (c.Items.Count > 0) c.SelectedIndex = 0;
            return c;
        }

        /// <summary>
        /// The arguments are text and value pairs, for example ("None", "0", "Lodging", "1") makes
        /// two items. The value is carried by cComboboxItem, and the first item is selected.
        /// </summary>
        private static ComboBox Codes(params string[] text_value)
        {
            var c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
            for (int i = 0; i < text_value.Length; i += 2) c.Items.Add(new cComboboxItem(text_value[i], text_value[i + 1]));
            c.SelectedIndex = 0;
            return c;
        }

        /// <summary>
        /// A single horizontal row that sizes to its controls and does not wrap.
        /// </summary>
        private static FlowLayoutPanel Line(params Control[] controls)
        {
            var p = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
            p.Controls.AddRange(controls);
            return p;
        }

        public frmDialogHotel(cGlobal global, int height, int width, double fontsize) : base(false)
        {
            SizeAndFont("Hotel Information", height, width, fontsize, 620, 520);
            StartPosition = FormStartPosition.Manual; // Hotel.GetExtraFields places it over its parent
            var months = Enumerable.Range(1, 12).Select(i => i.ToString("00"));
            var days = Enumerable.Range(1, 31).Select(i => i.ToString("00"));
            // Three years around the current year Y: Y-1, Y and Y+1.
            var years = Enumerable.Range(DateTime.Today.Year - 1, 3).Select(i => i.ToString());
            // Hours run from 01 to 12 for a 12-hour clock, and the AM/PM box completes the time.
            var hours = Enumerable.Range(1, 12).Select(i => i.ToString("00"));
            var minutes = Enumerable.Range(0, 60).Select(i => i.ToString("00"));
            var ampm = new[] { "AM", "PM" };
            cmbCheckInMonth = Combo(months); cmbCheckInDay = Combo(days); cmbCheckInYear = Combo(years);
            cmbCheckInHour = Combo(hours); cmbCheckInMinute = Combo(minutes); cmbCheckInAMPM = Combo(ampm);
            cmbCheckOutMonth = Combo(months); cmbCheckOutDay = Combo(days); cmbCheckOutYear = Combo(years);
            cmbCheckOutHour = Combo(hours); cmbCheckOutMinute = Combo(minutes); cmbCheckOutAMPM = Combo(ampm);
            cmbChargeType = Codes("Hotel", "1", "Restaurant", "2", "Gift Shop", "3", "Health Spa", "4", "Beauty Shop", "5", "Convention Fee", "6", "Tennis Court", "7", "Golf Course", "8");
            cmbSpecialProgramCode = Codes("None", "0", "Lodging", "1", "No Show", "2", "Advance Deposit", "3");
            // The "Not Prestigious" value is a single space, not an empty string.
            cmbPrestigiousIndicator = Codes("Not Prestigious", " ", "$500 Limit", "1", "$1000 Limit", "2", "$1500 Limit", "3");
            pnlCheckInDate = Line(cmbCheckInMonth, cmbCheckInDay, cmbCheckInYear);
            pnlCheckInTime = Line(cmbCheckInHour, cmbCheckInMinute, cmbCheckInAMPM);
            pnlCheckOutDate = Line(cmbCheckOutMonth, cmbCheckOutDay, cmbCheckOutYear);
            pnlCheckOutTime = Line(cmbCheckOutHour, cmbCheckOutMinute, cmbCheckOutAMPM);

            var grid = Grid(this);
            Row(grid, lblFolioNumber, "Folio Number", txtFolioNumber);
            Row(grid, lblRoomNumber, "Room Number", txtRoomNumber);
            Row(grid, lblCheckInDate, "Check In Date", pnlCheckInDate);
            Row(grid, lblCheckInTime, "Check In Time", pnlCheckInTime);
            Row(grid, lblCheckOutDate, "Check Out Date", pnlCheckOutDate);
            Row(grid, lblCheckOutTime, "Check Out Time", pnlCheckOutTime);
            Row(grid, lblRoomRate, "Room Rate", txtRoomRate);
            Row(grid, lblRoomRateTax, "Room Tax Rate", txtRoomRateTax);
            Row(grid, lblRoomTax, "Room Tax", txtRoomTax);
            Row(grid, lblRoomAmount, "Room Amount", txtRoomAmount);
            Row(grid, lblChargeType, "Charge Type", cmbChargeType);
            Row(grid, lblSpecialProgramCode, "Special Program", cmbSpecialProgramCode);
            Row(grid, lblNonRoomCharge, "Non Room Charge", txtNonRoomCharge);
            Row(grid, lblDays, "Days", txtDays);
            Row(grid, lblCustomerCode, "Customer Code", txtCustomerCode);
            Row(grid, lblPrestigiousIndicator, "Prestigious Property", cmbPrestigiousIndicator);
            // Unlike the date and time lines, the check boxes may wrap when the window is narrow.
            Row(grid, lblExtras, "Extra Charges", Line(chkRestaurant, chkMiniBar, chkOther, chkGiftShop, chkTelephone, chkLaundry)).WrapContents = true;
            OkCancel();
        }
    }

    /// <summary>Level 2 (business card) fields: sales tax and purchase order.</summary>
    public class frmDialogBizCardFields : WhiteMetroForm
    {
        public ComboBox cmbSalesTax = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        public TextBox txtSalesTax = new TextBox();
        public TextBox txtPurchaseOrder = new TextBox();

        public frmDialogBizCardFields(int height, int width, double fontsize) : base(false)
        {
            SizeAndFont("Business Card", height, width, fontsize, 220, 400);
            cmbSalesTax.Items.AddRange(new object[] { "N/A", "Tax Amount", "Tax Exempt" });
            // The handler below is attached after N/A is selected, so it does not run for this
            // first selection and the amount box keeps its initial visibility until the choice
            // changes.
            cmbSalesTax.SelectedIndex = 0;
            // Only "Tax Amount" takes a typed amount.
            cmbSalesTax.SelectedIndexChanged += (s, e) => txtSalesTax.Visible = cmbSalesTax.SelectedIndex == 1;
            var grid = Grid(this);
            // The captions use throwaway labels because callers read only the inputs.
            Row(grid, new Label(), "Sales Tax", cmbSalesTax);
            Row(grid, new Label(), "Tax Amount", txtSalesTax);
            Row(grid, new Label(), "Purchase Order", txtPurchaseOrder);
            OkCancel();
        }
    }

    /// <summary>
    /// Counts down while the pinpad reboots, then (when asked to) tests the connection until the
    /// wanted number of tests succeed. Closes with Yes on success and No when the tests fail.
    /// </summary>
    public class frmDialogCountdown : WhiteMetroForm
    {
        private readonly cGlobal global;
        private readonly bool testing;
        private readonly int tests_needed;
        private readonly int test_delay;
        /// <summary>
        /// Caller callbacks: updateDisplay(seconds, testing-in-progress, test number) gives the
        /// label text, updateDisplayResults formats the outcome, and performTest(global) runs one
        /// connection test.
        /// </summary>
        private readonly dlgUpdateDisplay updateDisplay;
        private readonly dlgUpdateDisplayResults updateDisplayResults;
        private readonly dlgPerformTest performTest;
        private readonly Label lblDisplay = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Timer timer = new Timer { Interval = 1000 };
        private int seconds;
        private int testnumber = 0;
        private int successes = 0;

        public frmDialogCountdown(cGlobal global, string title, int seconds, bool testing, int tests_needed, int test_delay,
            dlgUpdateDisplay updateDisplay, dlgUpdateDisplayResults updateDisplayResults, dlgPerformTest performTest) : base(false)
        {
            this.global = global;
            this.seconds = seconds;
            this.testing = testing;
            // Both counts are clamped to at least 1, so a zero or negative value still allows one
            // test and a one-second wait.
            this.tests_needed = Math.Max(tests_needed, 1);
            this.test_delay = Math.Max(test_delay, 1);
            this.updateDisplay = updateDisplay;
            this.updateDisplayResults = updateDisplayResults;
            this.performTest = performTest;
            // Zeros select the 180 x 480 default size and the configured font.
            SizeAndFont(title, 0, 0, 0, 180, 480);
            ControlBox = false;
            Controls.Add(lblDisplay);
            lblDisplay.Text = updateDisplay(seconds, false, 0);
            timer.Tick += Tick;
            // The timer starts only when the window is shown, so no seconds are lost before it
            // appears.
            Shown += (s, e) => timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            // Each tick removes one second. For example, seconds = 3 shows 2, then 1, and the
            // third tick finishes the countdown or runs a test.
            seconds--;
            if (seconds > 0)
            {
                lblDisplay.Text = updateDisplay(seconds, testnumber > 0, testnumber);
                return;
            }
            if (!testing)
            {
                Finish(true, "");
                return;
            }
            // A failed test waits test_delay seconds before the next; tests_needed failures end it.
            timer.Stop();
            // The timer is stopped while performTest runs on the UI thread. For example, with
            // tests_needed = 3 and test_delay = 5, three failed tests five seconds apart end with
            // No; any passing test ends with Yes at once.
            testnumber++;
            if (performTest(global)) successes++;
            if (successes > 0) { Finish(true, "Connection test #" + testnumber + " passed"); return; }
            if (testnumber >= tests_needed) { Finish(false, testnumber + " connection tests failed"); return; }
            seconds = test_delay;
            lblDisplay.Text = updateDisplay(seconds, true, testnumber);
            timer.Start();
        }

        private void Finish(bool success, string description)
        {
            timer.Stop();
            lblDisplay.Text = updateDisplayResults(success, description);
            // Refresh paints the result before DialogResult closes the modal form.
            lblDisplay.Refresh();
            DialogResult = success ? DialogResult.Yes : DialogResult.No;
        }
    }

    /// <summary>Lets the user choose which search-result columns the CSV export writes.</summary>
    public class frmDialogFieldSelector : WhiteMetroForm
    {
        public CheckedListBox lstFields = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public frmDialogFieldSelector(int height, int width, double fontsize) : base(false)
        {
            SizeAndFont("Export Fields", height, width, fontsize, 480, 360);
            Controls.Add(lstFields);
            OkCancel("Export");
            // Every public writable property of cSearchResult becomes an entry, named exactly as
            // the property.
            foreach (var p in typeof(cSearchResult).GetProperties().Where(p => p.CanWrite))
                lstFields.Items.Add(p.Name);
        }

        /// <summary>Ticks the given fields; an empty list ticks them all.</summary>
        public void LoadCurrentFields(List<string> fields)
        {
            // For example, ["gateid"] ticks only gateid, and an empty list ticks every entry.
            for (int i = 0; i < lstFields.Items.Count; i++)
                lstFields.SetItemChecked(i, fields.Count == 0 || fields.Contains((string)lstFields.Items[i]));
        }

        public List<string> SaveCurrentFields()
        {
            // Returns the ticked names in list order.
            return lstFields.CheckedItems.Cast<string>().ToList();
        }
    }

    /// <summary>
    /// Uses the default size and the configured font.
    /// </summary>
    public class frmDialogFieldSelectorPlus : frmDialogFieldSelector
    {
        public frmDialogFieldSelectorPlus() : base(0, 0, 0) { }
    }
}
