/*
 * Runs a borderless dialog whose public buttons, message label, details grid and multi-line text
 * box are set up by callers such as the FlatDialog helpers before ShowDialog. The constructor
 * builds the controls, makes the header draggable, wires keyboard handling and
 * select-all-on-focus, then applies the title, message and optional size and font. Each button
 * carries a DialogResult (Yes, OK or No), so clicking it closes the modal dialog with that result.
 * Key presses reach the buttons through PerformClick, and which button they pick depends on which
 * buttons are visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace PribeNex
{
    /// <summary>
    /// The frmDialog form is the object underlying the flatdialog class' messages
    /// </summary>
    public class frmDialog : WhiteMetroForm
    {
        private IContainer components;

        private Label lblFooter;

        private Panel pnlSwish;

        private PictureBox imgSwish;

        private Label lblTitle;

        private Panel pnlBar;

        private Panel pnlDialog;

        public Label lblMessage;

        private Panel pnlChoices;

        private Panel pnlControls;

        /// <summary>
        /// Public and hidden by the designer, so callers fill its rows and show it only when they
        /// have detail pairs.
        /// </summary>
        public DataGridView dgvDetails;

        public TextBox tbMultiLineMessage;

        private DataGridViewTextBoxColumn colName;

        private DataGridViewTextBoxColumn colValue;

        /// <summary>
        /// The designer gives these No, OK and Yes results; callers relabel or hide them, and
        /// ShowDialog returns the result of the one clicked.
        /// </summary>
        public Button btnNo;

        public Button btnOk;

        public Button btnYes;

        public frmDialog(string message, string title = "", int height = 0, int width = 0, double fontsize = 0)
            : base(true)
        {
            // Must run first, since every later step uses controls it creates.
            InitializeComponent();

            // Make the fancy swish/swirl graphic part of the label so it can be used to move the form around when
            // it doesn't have a standard title bar
            this.Form_Movement_Handle(this.pnlSwish);
            this.Form_Movement_Handle(this.pnlBar);
            this.Form_Movement_Handle(this.lblTitle);
            this.Form_Movement_Handle(this.imgSwish);

            this.Shown += FrmDialog_Shown;

            // Runs after InitializeComponent so the recursive walk can find tbMultiLineMessage
            // inside pnlDialog.
            this.Install_SelectAll_Handlers();

            // Make the form respond to keyboard events
            KeyPreview = true;
            // Removing before adding keeps a single subscription, so one key press never clicks
            // twice.
            this.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.frmDialog_KeyDown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmDialog_KeyDown);

            // set the title of the form
            lblTitle.Text = string.IsNullOrWhiteSpace(title) ? "TaldeTo for PC" : title;

            // set the message of the form
            lblMessage.Text = message;

            // Change the geometry of the form by way of the optional parameters
            if (height > 0)
            {
                // Overrides the designer client size of 444 by 264; zero or negative keeps the
                // default.
                Height = height;
            }

            if (width > 0)
            {
                Width = width;
            }

            if (fontsize > 0)
            {
                Font = new Font(Font.FontFamily, (float)fontsize);
                lblMessage.Font = Font;
            }
            else // sets the form relative to the application's base font size, receding out of sight as size increases
            {
                // Worked values: a setting of 0 or less uses 8; 20 becomes 13; 14 becomes 12.6; 10
                // stays 10.
                float byformsize = cConfiguration.Font_Size > 0 ? cConfiguration.Font_Size : 8;
                if (byformsize >= 18) byformsize *= .65f;
                else if (byformsize >= 12) byformsize *= .9f;

                Font = new Font(Font.FontFamily, byformsize);
                // The label has its own font from the designer, so it only follows the form font
                // when assigned explicitly.
                lblMessage.Font = Font;
            }
        }

        private void FrmDialog_Shown(object sender, EventArgs e)
        {
            cUtilities.ValidateFormCoordinates(this);
        }

        /// <summary>
        /// Mimics the button actions to respond to key presses, bit funky to make them work like standard forms
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape picks the most negative visible button: No, then OK, then Yes. With only OK
            // shown, as in a one-choice dialog, Escape returns OK.
            if (e.KeyCode == Keys.Escape)
            {
                if (btnNo.Visible) btnNo.PerformClick();
                else if (btnOk.Visible) btnOk.PerformClick();
                else btnYes.PerformClick();
            }

            // Return prefers Yes, then OK, then No, the reverse of Escape, so with Yes and No
            // shown Return answers yes and Escape answers no.
            if (e.KeyCode == Keys.Return)
            {
                // If a button has focus let it handle the event
                if (btnYes.Focused || btnOk.Focused || btnNo.Focused)
                {
                    // Return clicks whichever button the user has tabbed to, before the visibility
                    // rule below applies.
                    if (btnNo.Focused)
                    {
                        btnNo.PerformClick();
                    }
                    else if (btnOk.Focused)
                    {
                        btnOk.PerformClick();
                    }
                    else
                    {
                        btnYes.PerformClick();
                    }
                }
                else // otherwise choose for them based on the buttons
                {
                    if (btnYes.Visible)
                    {
                        btnYes.PerformClick();
                    }
                    else if (btnOk.Visible)
                    {
                        btnOk.PerformClick();
                    }
                    else
                    {
                        btnNo.PerformClick();
                    }
                }
            }
        }

        /// <summary>
        /// Installs a select all handler on any text box
        /// </summary>
        public void Install_SelectAll_Handlers()
        {
            Install_SelectAll_Control_Handlers(this);
        }
        /// <summary>
        /// Installs a select all handler on any text box, these cause textboxes to eat text if the user
        /// doesn't overwrite the value in between focusing, so this workaround is needed
        /// </summary>
        public void Install_SelectAll_Control_Handlers(Control parent)
        {
            // Descends only into non-TextBox controls that have children; tbMultiLineMessage sits
            // one level down, under pnlDialog.
            foreach (Control c in parent.Controls)
            {
                // Unsubscribing first means a repeat call does not stack a second handler.
                if (c is TextBox)
                {
                    (c as TextBox).GotFocus -= SelectAllOnFocus_for_Textbox;
                    (c as TextBox).GotFocus += SelectAllOnFocus_for_Textbox;
                }
                else if (c.HasChildren)
                {
                    Install_SelectAll_Control_Handlers(c);
                }
            }
        }

        /// <summary>
        /// Select all text in a text box when it gets focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectAllOnFocus_for_Textbox(object sender, EventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so it stays null and only the
            // base disposal runs.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docking runs from the last control added to the form toward the first, so lblFooter and
        /// pnlSwish take the bottom and top edges first, pnlBar sits under pnlSwish, and pnlDialog
        /// fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFooter = new System.Windows.Forms.Label();
            this.pnlSwish = new System.Windows.Forms.Panel();
            this.lblTitle = new System.Windows.Forms.Label();
            this.imgSwish = new System.Windows.Forms.PictureBox();
            this.pnlBar = new System.Windows.Forms.Panel();
            this.pnlDialog = new System.Windows.Forms.Panel();
            this.tbMultiLineMessage = new System.Windows.Forms.TextBox();
            this.dgvDetails = new System.Windows.Forms.DataGridView();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblMessage = new System.Windows.Forms.Label();
            this.pnlChoices = new System.Windows.Forms.Panel();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.btnNo = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnYes = new System.Windows.Forms.Button();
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
            this.pnlDialog.Controls.Add(this.tbMultiLineMessage);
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
            // tbMultiLineMessage
            // 
            this.tbMultiLineMessage.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbMultiLineMessage.Location = new System.Drawing.Point(10, 7);
            this.tbMultiLineMessage.Multiline = true;
            this.tbMultiLineMessage.Name = "tbMultiLineMessage";
            this.tbMultiLineMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbMultiLineMessage.Size = new System.Drawing.Size(424, 134);
            this.tbMultiLineMessage.TabIndex = 41;
            this.tbMultiLineMessage.Visible = false;
            this.tbMultiLineMessage.WordWrap = false;
            // 
            // dgvDetails
            // 
            this.dgvDetails.AllowUserToAddRows = false;
            this.dgvDetails.AllowUserToDeleteRows = false;
            this.dgvDetails.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvDetails.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dgvDetails.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvDetails.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colName, this.colValue });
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
            this.pnlControls.Controls.Add(this.btnNo);
            this.pnlControls.Controls.Add(this.btnOk);
            this.pnlControls.Controls.Add(this.btnYes);
            this.pnlControls.Location = new System.Drawing.Point(30, 8);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(364, 34);
            this.pnlControls.TabIndex = 1;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Location = new System.Drawing.Point(242, 2);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(120, 30);
            this.btnNo.TabIndex = 5;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(122, 2);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(120, 30);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(2, 2);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(120, 30);
            this.btnYes.TabIndex = 3;
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            // 
            // frmDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(444, 264);
            this.Controls.Add(this.pnlDialog);
            this.Controls.Add(this.pnlBar);
            this.Controls.Add(this.pnlSwish);
            this.Controls.Add(this.lblFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmDialog";
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.pnlSwish.ResumeLayout(false);
            this.pnlSwish.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgSwish)).EndInit();
            this.pnlDialog.ResumeLayout(false);
            this.pnlDialog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDetails)).EndInit();
            this.pnlChoices.ResumeLayout(false);
            this.pnlControls.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
