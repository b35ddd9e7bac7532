/*
 * A borderless, topmost dialog shows a message and up to four buttons, and can also show a
 * two-column name/value grid. FlatDialog4Btn.ChoiceWithGrid builds the form, sets the button
 * captions, hides blank ones and shows it modally. The buttons' designer DialogResults (Yes, OK,
 * Retry, No) become the indexes 0 to 3. The form's constructor handles sizing, font scaling and
 * keyboard shortcuts.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PribeNex
{
    public class frmDialog4Btn : WhiteMetroForm
    {
        private IContainer components;
        private Label lblFooter;
        private Panel pnlSwish;
        private PictureBox imgSwish;
        private Label lblTitle;
        private Panel pnlBar;
        private Panel pnlDialog;
        private Panel pnlChoices;
        private Panel pnlControls;
        public Button btnThree;
        public Button btnTwo;
        public Button btnOne;
        public DataGridView dgvDetails;
        public Label lblMessage;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colValue;
        public Button btnFour;
        /// <summary>
        /// A height, width or fontsize of zero or less keeps the designer value; the font then
        /// comes from the configured size instead.
        /// </summary>
        public frmDialog4Btn(string message, string title = "", int height = 0, int width = 0, double fontsize = 0d) : base(true)
        {
            InitializeComponent();
            this.Form_Movement_Handle(pnlSwish);
            this.Form_Movement_Handle(pnlBar);
            this.Form_Movement_Handle(lblTitle);
            this.Form_Movement_Handle(imgSwish);
            this.Shown += FrmDialog4Btn_Shown;
            this.Install_SelectAll_Handlers();
            // KeyPreview lets the form's KeyDown see Escape and Return before the focused control
            // does, so the shortcuts work from any control.
            KeyPreview = true;
            // Removing before adding keeps the handler subscribed only once.
            this.KeyDown -= new KeyEventHandler(frmDialog_KeyDown);
            this.KeyDown += new KeyEventHandler(frmDialog_KeyDown);
            // A null, empty or whitespace title falls back to the built-in default title.
            lblTitle.Text = string.IsNullOrWhiteSpace(title) ? "TaldeTo for PC" : title;
            lblMessage.Text = message;
            if (height > 0)
                this.Height = height;
            if (width > 0)
                this.Width = width;

            if (fontsize > 0d)
            {
                this.Font = new Font(this.Font.FontFamily, (float)fontsize);
                this.lblMessage.Font = this.Font;
            }
            else
            {
                // With no configured size, 8pt is used. Large sizes shrink: 20 becomes 13 and 14
                // becomes 12.6, while 10 stays 10.
                float fsize = cConfiguration.Font_Size > 0 ? cConfiguration.Font_Size : 8;
                if (fsize >= 18)  // 18pt and 20pt sizes need to be shrunk
                    fsize *= 0.65f;
                else if (fsize >= 12)
                    fsize *= 0.9f;      // Dialogs are made to look good at 12pt, but will look too big when configuration is set to &gt;12pt
                this.Font = new Font(this.Font.FontFamily, fsize);
                // lblMessage has its own font set in the designer, so it does not inherit the form
                // font and must be assigned here.
                this.lblMessage.Font = this.Font;
            }
            TopMost = true;
        }

        /// <summary>
        /// ValidateFormCoordinates runs once the form is first shown, after the constructor has
        /// applied any size change.
        /// </summary>
        private void FrmDialog4Btn_Shown(object sender, EventArgs e)
        {
            cUtilities.ValidateFormCoordinates(this);
        }

        /// <summary>
        /// Escape clicks btnFour, which gives No (index 3). Return clicks whichever button has
        /// focus, or btnOne if none does.
        /// </summary>
        private void frmDialog_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
                btnFour.PerformClick();
            if (e.KeyCode == Keys.Return)
            {
                if (btnOne.Focused || btnTwo.Focused || btnThree.Focused || btnFour.Focused)
                {
                    if (btnOne.Focused)
                        btnOne.PerformClick();
                    else if (btnTwo.Focused)
                        btnTwo.PerformClick();
                    else if (btnThree.Focused)
                        btnThree.PerformClick();
                    else
                        btnFour.PerformClick();
                }
                else
                    btnOne.PerformClick();
            }
        }

        public void Install_SelectAll_Handlers()
        {
            Install_SelectAll_Control_Handlers(this);
        }
        /// <summary>
        /// Recursion stops at TextBoxes and descends only into controls that have children. It
        /// covers only controls present when it runs, which is after InitializeComponent.
        /// </summary>
        public void Install_SelectAll_Control_Handlers(Control parent)
        {
            foreach(Control c in parent.Controls)
            {
                if (c is TextBox)
                {
                    (c as TextBox).GotFocus -= SelectAllOnFocus_for_Textbox;
                    (c as TextBox).GotFocus += SelectAllOnFocus_for_Textbox;
                }
                else if (c.HasChildren)
                    Install_SelectAll_Control_Handlers(c);
            }
        }

        /// <summary>
        /// The sender is taken as a TextBox because the handler is attached only to TextBoxes.
        /// </summary>
        private void SelectAllOnFocus_for_Textbox(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            tb.SelectAll();
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFooter = new System.Windows.Forms.Label();
            this.pnlSwish = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.imgSwish = new System.Windows.Forms.PictureBox();
            this.pnlBar = new System.Windows.Forms.Panel();
            this.pnlDialog = new System.Windows.Forms.Panel();
            this.dgvDetails = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlChoices = new System.Windows.Forms.Panel();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.btnFour = new System.Windows.Forms.Button();
            this.btnThree = new System.Windows.Forms.Button();
            this.btnTwo = new System.Windows.Forms.Button();
            this.btnOne = new System.Windows.Forms.Button();
            this.pnlSwish.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSwish)).BeginInit();
            this.pnlDialog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDetails)).BeginInit();
            this.pnlChoices.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFooter
            // 
            this.lblFooter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(203)))), ((int)(((byte)(231)))), ((int)(((byte)(248)))));
            this.lblFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblFooter.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFooter.Location = new System.Drawing.Point(0, 244);
            this.lblFooter.Name = "lblFooter";
            this.lblFooter.Padding = new System.Windows.Forms.Padding(5);
            this.lblFooter.Size = new System.Drawing.Size(444, 20);
            this.lblFooter.TabIndex = 0;
            // 
            // pnlSwish
            // 
            this.pnlSwish.BackColor = System.Drawing.Color.White;
            this.pnlSwish.Controls.Add(this.lblTitle);
            this.pnlSwish.Controls.Add(this.imgSwish);
            this.pnlSwish.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSwish.Location = new System.Drawing.Point(0, 0);
            this.pnlSwish.Name = "pnlSwish";
            this.pnlSwish.Size = new System.Drawing.Size(444, 43);
            this.pnlSwish.TabIndex = 2;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.Location = new System.Drawing.Point(3, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(44, 21);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Title";
            // 
            // imgSwish
            // 
            this.imgSwish.Dock = System.Windows.Forms.DockStyle.Right;
            this.imgSwish.Image = global::PribeNex.Properties.Resources.swish1;
            this.imgSwish.Location = new System.Drawing.Point(222, 0);
            this.imgSwish.Name = "imgSwish";
            this.imgSwish.Size = new System.Drawing.Size(222, 43);
            this.imgSwish.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgSwish.TabIndex = 0;
            this.imgSwish.TabStop = false;
            // 
            // pnlBar
            // 
            this.pnlBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlBar.Location = new System.Drawing.Point(0, 43);
            this.pnlBar.Name = "pnlBar";
            this.pnlBar.Size = new System.Drawing.Size(444, 10);
            this.pnlBar.TabIndex = 3;
            // 
            // pnlDialog
            // 
            this.pnlDialog.BackColor = System.Drawing.Color.White;
            this.pnlDialog.Controls.Add(this.dgvDetails);
            this.pnlDialog.Controls.Add(this.lblMessage);
            this.pnlDialog.Controls.Add(this.pnlChoices);
            this.pnlDialog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDialog.Location = new System.Drawing.Point(0, 53);
            this.pnlDialog.Name = "pnlDialog";
            this.pnlDialog.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.pnlDialog.Size = new System.Drawing.Size(444, 191);
            this.pnlDialog.TabIndex = 4;
            // 
            // dgvDetails
            // 
            this.dgvDetails.AllowUserToAddRows = false;
            this.dgvDetails.AllowUserToDeleteRows = false;
            this.dgvDetails.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDetails.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDetails.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colName,
            this.colValue});
            this.dgvDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dgvDetails.Location = new System.Drawing.Point(10, 10);
            this.dgvDetails.MultiSelect = false;
            this.dgvDetails.Name = "dgvDetails";
            this.dgvDetails.ReadOnly = true;
            this.dgvDetails.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dgvDetails.RowHeadersVisible = false;
            this.dgvDetails.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDetails.Size = new System.Drawing.Size(424, 131);
            this.dgvDetails.TabIndex = 40;
            this.dgvDetails.Visible = false;
            // 
            // colName
            // 
            this.colName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 60;
            // 
            // colValue
            // 
            this.colValue.HeaderText = "Value";
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessage.Location = new System.Drawing.Point(10, 10);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(424, 131);
            this.lblMessage.TabIndex = 5;
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pnlChoices
            // 
            this.pnlChoices.Controls.Add(this.pnlControls);
            this.pnlChoices.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlChoices.Location = new System.Drawing.Point(10, 141);
            this.pnlChoices.Name = "pnlChoices";
            this.pnlChoices.Size = new System.Drawing.Size(424, 50);
            this.pnlChoices.TabIndex = 3;
            // 
            // pnlControls
            // 
            this.pnlControls.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlControls.Controls.Add(this.btnFour);
            this.pnlControls.Controls.Add(this.btnThree);
            this.pnlControls.Controls.Add(this.btnTwo);
            this.pnlControls.Controls.Add(this.btnOne);
            this.pnlControls.Location = new System.Drawing.Point(30, 8);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(364, 34);
            this.pnlControls.TabIndex = 1;
            // 
            // btnFour
            // 
            this.btnFour.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnFour.Location = new System.Drawing.Point(272, 2);
            this.btnFour.Name = "btnFour";
            this.btnFour.Size = new System.Drawing.Size(90, 30);
            this.btnFour.TabIndex = 6;
            this.btnFour.Text = "Four";
            this.btnFour.UseVisualStyleBackColor = true;
            // 
            // btnThree
            // 
            this.btnThree.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.btnThree.Location = new System.Drawing.Point(182, 2);
            this.btnThree.Name = "btnThree";
            this.btnThree.Size = new System.Drawing.Size(90, 30);
            this.btnThree.TabIndex = 5;
            this.btnThree.Text = "Three";
            this.btnThree.UseVisualStyleBackColor = true;
            // 
            // btnTwo
            // 
            this.btnTwo.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnTwo.Location = new System.Drawing.Point(92, 2);
            this.btnTwo.Name = "btnTwo";
            this.btnTwo.Size = new System.Drawing.Size(90, 30);
            this.btnTwo.TabIndex = 4;
            this.btnTwo.Text = "Two";
            this.btnTwo.UseVisualStyleBackColor = true;
            // 
            // btnOne
            // 
            this.btnOne.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnOne.Location = new System.Drawing.Point(2, 2);
            this.btnOne.Name = "btnOne";
            this.btnOne.Size = new System.Drawing.Size(90, 30);
            this.btnOne.TabIndex = 3;
            this.btnOne.Text = "One";
            this.btnOne.UseVisualStyleBackColor = true;
            // 
            // frmDialog4Btn
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 264);
            this.Controls.Add(this.pnlDialog);
            this.Controls.Add(this.pnlBar);
            this.Controls.Add(this.pnlSwish);
            this.Controls.Add(this.lblFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmDialog4Btn";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmDialog4Btn";
            this.pnlSwish.ResumeLayout(false);
            this.pnlSwish.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSwish)).EndInit();
            this.pnlDialog.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvDetails)).EndInit();
            this.pnlChoices.ResumeLayout(false);
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }

    public static class FlatDialog4Btn
    {
        /// <summary>
        /// Returns the index of the chosen button, 0 to 3, or -1 on bad input or any other way of
        /// closing.
        /// </summary>
        public static int ChoiceWithGrid(string message, List<string> choices, Dictionary<string, string> gridfields, string title = "", int height = 0, int width = 0, double fontsize = 0d)
        {
            // A null list or a count other than four shows an announcement and returns -1 without
            // creating the dialog.
            if (choices == null)
            {
                FlatDialog.Announcement("Choice() must be provided an options list as its choices parameter", "Programming Error");
                return -1;
            }
            else if (choices.Count != 4)
            {
                FlatDialog.Announcement("Choice() must be provided exactly 4 options in its choices parameter", "Programming Error");
                return -1;
            }

            frmDialog4Btn dlg = new frmDialog4Btn(message, title, height, width, fontsize);
            // A null or empty dictionary leaves the grid hidden, so the message keeps filling the
            // dialog.
            if (gridfields != null && gridfields.Count > 0)
            {
                // Rows are added directly, which needs the grid to be unbound, so any data source
                // is cleared first.
                dlg.dgvDetails.DataSource = null;
                foreach (var gridfield in gridfields)
                    dlg.dgvDetails.Rows.Add(gridfield.Key, gridfield.Value);
                // The message moves to a 30-pixel strip at the top and the grid takes the rest of
                // the space.
                dlg.lblMessage.Dock = DockStyle.Top;
                dlg.lblMessage.Height = 30;
                dlg.dgvDetails.Dock = DockStyle.Fill;
                dlg.dgvDetails.Visible = true;
            }
            dlg.btnOne.Text = choices[0];
            // A blank caption hides its button. Buttons have fixed positions, so a hidden button
            // leaves a gap rather than shifting the others.
            dlg.btnOne.Visible = !string.IsNullOrWhiteSpace(dlg.btnOne.Text);
            dlg.btnTwo.Text = choices[1];
            dlg.btnTwo.Visible = !string.IsNullOrWhiteSpace(dlg.btnTwo.Text);
            dlg.btnThree.Text = choices[2];
            dlg.btnThree.Visible = !string.IsNullOrWhiteSpace(dlg.btnThree.Text);
            dlg.btnFour.Text = choices[3];
            dlg.btnFour.Visible = !string.IsNullOrWhiteSpace(dlg.btnFour.Text);

            DialogResult result = dlg.ShowDialog();
            switch (result)
            {
                case DialogResult.Yes:
                    return 0;
                case DialogResult.OK:
                    return 1;
                case DialogResult.Retry:
                    return 2;
                case DialogResult.No:
                    return 3;
                // Closing the form any other way, for example with the window close command,
                // returns -1.
                default:
                    return -1;
            }
        }
    }
}
