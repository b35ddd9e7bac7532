/*
 * Base borderless dialog window: a white header with the title and an image, a thin bar, a fill
 * panel exposed as pnlDialog for content, and a footer label. Both constructors build this layout,
 * pass the header controls to Form_Movement_Handle, then set a title and font size.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PribeNex
{
    public class frmDialogRoot : WhiteMetroForm
    {
        private IContainer components;
        private Label lblFooter;
        private Panel pnlSwish;
        private PictureBox imgSwish;
        private Label lblTitle;
        private Panel pnlBar;
        public Panel pnlDialog;

        public frmDialogRoot()
        {
            InitializeComponent();
            initialize_form();
            lblTitle.Text = @"TaldeTo for PC";
            // A configured Font_Size of zero or less falls back to 8 points.
            Font = new Font(Font.FontFamily, (float) (cConfiguration.Font_Size > 0 ? cConfiguration.Font_Size : 8));
        }

        public frmDialogRoot(string title = "", int height = 0, int width = 0, double fontsize = 0)
        {
            InitializeComponent();
            initialize_form();

            lblTitle.Text = string.IsNullOrWhiteSpace(title) ? @"TaldeTo for PC" : title;

            // Height and width apply only when positive, so 0 keeps the designer size.
            if (height > 0)
            {
                Height = height;
            }

            if (width > 0)
            {
                Width = width;
            }

            if (fontsize > 0)
            {
                Font = new Font(Font.FontFamily, (float) fontsize);
            }
            else
            {
                Font = new Font(Font.FontFamily, (float) (cConfiguration.Font_Size > 0 ? cConfiguration.Font_Size : 8));
            }
        }

        public void initialize_form()
        {
            Form_Movement_Handle(pnlSwish);
            Form_Movement_Handle(pnlBar);
            Form_Movement_Handle(lblTitle);
            Form_Movement_Handle(imgSwish);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked controls are laid out from the last added back, so the footer and header take
        /// their edges before pnlDialog fills the rest; changing the add order changes the layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFooter = new Label();
            this.pnlSwish = new Panel();
            this.lblTitle = new Label();
            this.imgSwish = new PictureBox();
            this.pnlBar = new Panel();
            this.pnlDialog = new Panel();
            this.pnlSwish.SuspendLayout();
            ((ISupportInitialize) (this.imgSwish)).BeginInit();
            this.SuspendLayout();
            // 
            // lblFooter
            // 
            this.lblFooter.BackColor = Color.FromArgb(203, 231, 248);
            this.lblFooter.Dock = DockStyle.Bottom;
            this.lblFooter.Font = new Font("Segoe UI", 9.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.lblFooter.Location = new Point(0, 274);
            this.lblFooter.Name = "lblFooter";
            this.lblFooter.Padding = new Padding(5);
            this.lblFooter.Size = new Size(444, 20);
            this.lblFooter.TabIndex = 0;
            // 
            // pnlSwish
            // 
            this.pnlSwish.BackColor = Color.White;
            this.pnlSwish.Controls.Add(this.lblTitle);
            this.pnlSwish.Controls.Add(this.imgSwish);
            this.pnlSwish.Dock = DockStyle.Top;
            this.pnlSwish.Location = new Point(0, 0);
            this.pnlSwish.Name = "pnlSwish";
            this.pnlSwish.Size = new Size(444, 43);
            this.pnlSwish.TabIndex = 2;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (0)));
            this.lblTitle.Location = new Point(3, 3);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new Size(44, 21);
            this.lblTitle.TabIndex = 1;
            this.lblTitle.Text = "Title";
            // 
            // imgSwish
            // 
            this.imgSwish.Dock = DockStyle.Right;
            this.imgSwish.Image = global::PribeNex.Properties.Resources.swish1;
            this.imgSwish.Location = new Point(222, 0);
            this.imgSwish.Name = "imgSwish";
            this.imgSwish.Size = new Size(222, 43);
            this.imgSwish.SizeMode = PictureBoxSizeMode.StretchImage;
            this.imgSwish.TabIndex = 0;
            this.imgSwish.TabStop = false;
            // 
            // pnlBar
            // 
            this.pnlBar.Dock = DockStyle.Top;
            this.pnlBar.Location = new Point(0, 43);
            this.pnlBar.Name = "pnlBar";
            this.pnlBar.Size = new Size(444, 10);
            this.pnlBar.TabIndex = 3;
            // 
            // pnlDialog
            // 
            this.pnlDialog.BackColor = Color.White;
            this.pnlDialog.Dock = DockStyle.Fill;
            this.pnlDialog.Location = new Point(0, 53);
            this.pnlDialog.Name = "pnlDialog";
            this.pnlDialog.Padding = new Padding(10, 10, 10, 0);
            this.pnlDialog.Size = new Size(444, 221);
            this.pnlDialog.TabIndex = 4;
            // 
            // frmDialogRoot
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(444, 294);
            this.Controls.Add(this.pnlDialog);
            this.Controls.Add(this.pnlBar);
            this.Controls.Add(this.pnlSwish);
            this.Controls.Add(this.lblFooter);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "frmDialogRoot";
            this.ShowInTaskbar = true;
            this.StartPosition = FormStartPosition.CenterParent;
            this.pnlSwish.ResumeLayout(false);
            this.pnlSwish.PerformLayout();
            ((ISupportInitialize) (this.imgSwish)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
