/*
 * Base form for screens that are embedded rather than floating: it supplies empty virtual hooks
 * for embedding, unembedding, window state and font changes, and a font-scaling engine driven by
 * the shared cConfiguration.Font_Size. Resize_Form_Controls freezes redraw of pnlWorkSpace through
 * a nesting counter, then Change_Font_Sizes walks the control tree and hands each control to a
 * type-specific Scale_A_ method, and finally Center_Controls recenters the controls named in
 * centered_controls. Make_Fonts_Larger and Make_Fonts_Smaller are wired to the font labels by
 * Initialize_Form_Resizing_Controls. Control names are always compared in upper case, so entries
 * in the name lists must be upper case.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace PribeNex
{
	/* this form is used as a base class for embeddable forms (i.e. forms that are not floating windows) */
	public partial class frmEmbeddableForm : Form
	{
		#region Variables

		public cGlobal Global = null;
		public bool AutoScaleFonts = false;
		/// <summary>
		/// Upper-case names of controls that Change_Font_Sizes skips; a name listed here keeps its
		/// font and size.
		/// </summary>
		public List<string> non_resizing_controls;
		/// <summary>
		/// Upper-case names that Center_Controls centers horizontally; empty unless a derived form
		/// adds names.
		/// </summary>
		public List<string> centered_controls;
		/// <summary>
		/// Called by OnSiteChanged; left null, site changes are ignored.
		/// </summary>
		public dlgOnSiteChanged _onsitechanged;
		/// <summary>
		/// Width of "_" and height of "|" in a label's font, updated by Change_Font_Sizes when its
		/// collection holds a label.
		/// </summary>
		public int CurrentFontWidth;
		public int CurrentFontHeight;
		/// <summary>
		/// Nesting count for pushFreezeLayout/popFreezeLayout; redraw is suspended only on the 0 to
		/// 1 step and resumed only on the 1 to 0 step.
		/// </summary>
		private int freezeLayoutDepth;
		private const int WM_SETREDRAW = 11;

		#endregion Variables


		#region Entry/Exit

		public frmEmbeddableForm() {
			InitializeComponent();

			non_resizing_controls = new List<string>();
			centered_controls = new List<string>();

			// These font-size labels and layout panels are exempt from rescaling from the start.
			non_resizing_controls.Add("LBLFONTSMALLER");
			non_resizing_controls.Add("LBLFONTLARGER");
			non_resizing_controls.Add("PNLWORKSPACE");
			non_resizing_controls.Add("PNLCONTROLS");
			non_resizing_controls.Add("LBLFORMNAME");
		}

		public void Install_SelectAll_Handlers() { 
			Install_SelectAll_Control_Handlers(this);
		}

		/// <summary>
		/// Recursion stops at a TextBox; removing the handler before adding it keeps a single
		/// subscription when this runs more than once.
		/// </summary>
		public void Install_SelectAll_Control_Handlers(Control parent) { 
			foreach (Control ctrl in parent.Controls) { 
				if (ctrl is TextBox) {
					(ctrl as TextBox).GotFocus -= SelectAllOnFocus_for_Textbox;
					(ctrl as TextBox).GotFocus += SelectAllOnFocus_for_Textbox;
				} else if (ctrl.HasChildren) {
					Install_SelectAll_Control_Handlers(ctrl);
				}
			}
		} 

		/// <summary>
		/// Adds every descendant name except PNLTITLE and LBLTITLE to the skip list, so later font
		/// changes pass over all other controls; the Contains check stops duplicates.
		/// </summary>
		public void DisableResizing(Control parent) {
			foreach (Control ctrl in parent.Controls) {
				if (!non_resizing_controls.Contains(ctrl.Name.ToUpper())) {
					if (ctrl.Name.ToUpper() != "PNLTITLE" &&
						ctrl.Name.ToUpper() != "LBLTITLE") {
						non_resizing_controls.Add(ctrl.Name.ToUpper());
					}
				}
				if (ctrl.HasChildren) {
					DisableResizing(ctrl);
				}
			}
		}

		/// <summary>
		/// Selects all text when a TextBox gains focus, so typing replaces the old value.
		/// </summary>
		private void SelectAllOnFocus_for_Textbox(object sender, EventArgs e) { 
			( sender as TextBox).SelectAll();
		}

        /// <summary>
        /// Returns the SendMessage function.  Don't forget to use the using System.Runtime.InteropServices; directive.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, // handle to destination window
          int wMsg, // message
          bool wParam, // first message parameter
          int lParam // second message parameter
          );

		public virtual void BeforeEmbed() {	
		}

		public virtual void OnEmbed() {
		}


		public virtual void AfterEmbed() {
		}

		/// <summary>
		/// Receives the name of the form that will be embedded next; the base accepts by returning
		/// true.
		/// </summary>
		public virtual bool OnUnEmbed(string next_embedded_formname) { 
			return true;
		}

        public virtual void OnFontChange() {
            // after all the fonts have changed
        }

        public virtual void OnBeforeFontChange() {
            //before the fonts have changed
        }

		public void Initialize_Form_Resizing_Controls(Control.ControlCollection controls) {
			/* recursive function to set the "Make Fonts Larger/Smaller" button's events */
			foreach (Control ctrl in controls) {
				/* look for the click event handler for the tiny labels for font sizing */
				if (ctrl.Name.ToUpper() == "LBLFONTSMALLER")	{
					// A new EventHandler for the same method and target compares equal, so the
					// removal undoes an earlier add and repeated setup never doubles the handler.
					ctrl.Click -= new EventHandler(Make_Fonts_Smaller);
					ctrl.Click += new EventHandler(Make_Fonts_Smaller);
				}
				if (ctrl.Name.ToUpper() == "LBLFONTLARGER")	{
					ctrl.Click -= new EventHandler(Make_Fonts_Larger);
					ctrl.Click += new EventHandler(Make_Fonts_Larger);
				}
				if (ctrl.HasChildren) {
					Initialize_Form_Resizing_Controls(ctrl.Controls);
				}
			}
		} 

		public void WriteLeft(DrawItemEventArgs e, Font font, Brush pencolor, string text, int x, int y) {
			e.Graphics.DrawString(text, font, pencolor, x, y);  	
		}

		/// <summary>
		/// Right-aligns text so it ends at x: a width of 57.8 with x = 200 casts to 57 and draws at
		/// 143.
		/// </summary>
		public void WriteRight(DrawItemEventArgs e, Font font, Brush pencolor, string text, int x, int y) {
			SizeF sizef = new SizeF();
			sizef = e.Graphics.MeasureString(text, font);
			int newx = x - (int)sizef.Width;
			this.WriteLeft(e, font, pencolor, text, newx, y);
		}

		/// <summary>
		/// Horizontal only, and needs a parent: parent width 400 and control width 100 give Left =
		/// 150.
		/// </summary>
		public void Center_Control(Control control) {
			control.Left = (control.Parent.Width - control.Width) / 2;
		}

		public void Center_Controls(Control.ControlCollection controls) {
			foreach (Control ctrl in controls)	{	
				if (centered_controls.Contains(ctrl.Name.ToUpper())) {
					this.Center_Control(ctrl);
				}
				if (ctrl.HasChildren) {
					Center_Controls(ctrl.Controls);
				}
			}
		}

		/// <summary>
		/// Returns a new Font of the same family and style; the caller assigns it and the control's
		/// old font is left as it was.
		/// </summary>
		public Font Change_Font_Size(Control ctrl, int new_size) {
			Font new_font = default(Font);
			new_font = new Font(ctrl.Font.FontFamily, new_size, ctrl.Font.Style);
			return new_font;
		}

		public Font Change_Form_Font_Size(float new_size) {
			Font new_font = default(Font);
			new_font = new Font(this.Font.FontFamily, new_size, this.Font.Style);
			return new_font;
		}

		/// <summary>
		/// is_main_form is true only for the top call, so the before and after hooks fire once;
		/// nested calls take the default false.
		/// </summary>
		public void Change_Font_Sizes(Control.ControlCollection controls, int new_size, bool is_main_form = false) {
			Label first_label = null;
			if (is_main_form) {
				this.OnBeforeFontChange();
			}
			foreach (Control ctrl in controls)
			{	
				// Children are rescaled before their container.
				if (ctrl.HasChildren) {
					Change_Font_Sizes(ctrl.Controls, new_size);
				}
				if (ctrl is Label)
				{
					// Despite its name, this ends up holding the last Label in this collection.
					first_label = (Label)ctrl;
					if (!non_resizing_controls.Contains(ctrl.Name.ToUpper())) {
						Scale_A_Label(ctrl as Label, new_size);
					}
				} 
				if (ctrl is Button && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_Button(ctrl as Button, new_size);
				} 
				if (ctrl is TextBox && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_TextBox(ctrl as TextBox, new_size);
				} 
				if (ctrl is DateTimePicker && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_DateTimePicker(ctrl as DateTimePicker, new_size);
				} 
				if (ctrl is ComboBox && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_ComboBox(ctrl as ComboBox, new_size);
				} 
				if (ctrl is ListBox && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_ListBox(ctrl as ListBox, new_size);
				} 
				if (ctrl is CheckBox && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_CheckBox(ctrl as CheckBox, new_size);
				} 
				if (ctrl is RadioButton && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_RadioButton(ctrl as RadioButton, new_size);
				} 
				if (ctrl is DataGridView && !non_resizing_controls.Contains(ctrl.Name.ToUpper()))
				{
					Scale_A_DataGridView(ctrl as DataGridView, new_size);
				} 
			}
			// The outer call runs after its nested calls, so a top-level label's measurements
			// overwrite those taken deeper.
			if (first_label != null) {
                CurrentFontWidth = MeasureText(first_label, "_", first_label.Font).ToSize().Width;
                CurrentFontHeight = MeasureText(first_label, "|", first_label.Font).ToSize().Height;
			}

            if (is_main_form) {
                this.OnFontChange();
            }

        }

		/// <summary>
		/// Needs a control that can create a Graphics; the Graphics is disposed after each
		/// measurement.
		/// </summary>
		protected static SizeF MeasureText(Control ctrl, string text, Font font) {
			using (Graphics g = ctrl.CreateGraphics()) {
				return g.MeasureString(text, font);
			}
		}

		/// <summary>
		/// Only the height changes: one line plus one spare line, or wrapped lines plus one spare.
		/// </summary>
		public void Scale_A_Label(Label lbl, int new_size) {
			lbl.Font = this.Change_Font_Size(lbl, new_size);
			Size sz = MeasureText(lbl, lbl.Text, lbl.Font).ToSize();
			int charwidth = MeasureText(lbl, "_", lbl.Font).ToSize().Width; 
			int charheight = MeasureText(lbl, "|", lbl.Font).ToSize().Height; 

			// Text width is tested against the form width but wrapped by the label width: text
			// 900, form 600, charwidth 8 gives 900 > 568; label width 300 gives wrap_length 268,
			// lines = 900 / 268 + 1 = 4, height = 5 char heights.
			if (sz.Width > (this.Width - (charwidth * 4))) {
				int wrap_length = lbl.Width - (charwidth * 4);
				// Keeps the division below from reaching zero when the label is four characters
				// wide or less.
				if (wrap_length <= 0) {
					wrap_length = 1;
				}
				int lines = (sz.Width / wrap_length) + 1;
				lbl.Height = (charheight * (lines)) + charheight;
			}
			else {
				lbl.Height = (charheight) + charheight;
			}
        }

		public void Scale_A_Button(Button btn, int new_size) {
			btn.Font = this.Change_Font_Size(btn, new_size);
			Size sz = MeasureText(btn, btn.Text, btn.Font).ToSize();
			int charwidth = MeasureText(btn, "_", btn.Font).ToSize().Width; 
			int charheight = MeasureText(btn, "|", btn.Font).ToSize().Height; 

			// Two character heights tall, text width plus four character widths.
			btn.Height = (charheight * 2);
			btn.Width = sz.Width + (charwidth * 4); 
		}

		private void Scale_A_CheckBox(CheckBox chk, int new_size) {
			chk.Font = this.Change_Font_Size(chk, new_size);
			Size sz = MeasureText(chk, chk.Text, chk.Font).ToSize();
			int charwidth = MeasureText(chk, "_", chk.Font).ToSize().Width; 
			int charheight = MeasureText(chk, "|", chk.Font).ToSize().Height; 

			chk.Height = (charheight * 2);
			// Text width plus three character widths, one fewer than buttons.
			chk.Width = sz.Width + (charwidth * 3); 
		}

		private void Scale_A_RadioButton(RadioButton rdb, int new_size) {
			rdb.Font = this.Change_Font_Size(rdb, new_size);
			Size sz = MeasureText(rdb, rdb.Text, rdb.Font).ToSize();
			int charwidth = MeasureText(rdb, "_", rdb.Font).ToSize().Width; 
			int charheight = MeasureText(rdb, "|", rdb.Font).ToSize().Height; 

			rdb.Height = (charheight * 2);
			rdb.Width = sz.Width + (charwidth * 3); 
		}

		/// <summary>
		/// Only the font changes; the size is left to the list box.
		/// </summary>
		private void Scale_A_ListBox(ListBox lbx, int new_size) {
            lbx.Font = this.Change_Font_Size(lbx, new_size);
		}

		private void Scale_A_ComboBox(ComboBox cmb, int new_size) {
			cmb.Font = this.Change_Font_Size(cmb, new_size);
			Size sz = MeasureText(cmb, cmb.Text, cmb.Font).ToSize();
            int charwidth = MeasureText(cmb, "_", cmb.Font).ToSize().Width;
            int charheight = MeasureText(cmb, "|", cmb.Font).ToSize().Height;

            // Widens to the longest item so every entry fits, not only the current text.
            foreach (object item in cmb.Items) { 
                int item_width = MeasureText(cmb, item.ToString(), cmb.Font).ToSize().Width;
                if (item_width > sz.Width) { 
                    sz.Width = item_width;
                }
            }

            cmb.Height = (charheight * 2);
			cmb.Width = sz.Width + (charwidth * 4); 
		}

		private void Scale_A_DateTimePicker(DateTimePicker dtp, int new_size) {
			dtp.Font = this.Change_Font_Size(dtp, new_size);
			Size sz = MeasureText(dtp, dtp.Text, dtp.Font).ToSize();
			int charwidth = MeasureText(dtp, "_", dtp.Font).ToSize().Width; 
			int charheight = MeasureText(dtp, "|", dtp.Font).ToSize().Height; 

			dtp.Height = (charheight * 2);
			// Width is fixed at twelve character widths whatever the text.
			dtp.Width = (charwidth * 12); 
		}

		/// <summary>
		/// Keeps the box the same size in characters: ratios are taken with the old font before it
		/// changes.
		/// </summary>
		private void Scale_A_TextBox(TextBox txt, int new_size) {
			float height_ratio;
			float width_ratio;
			int charwidth = MeasureText(txt, "_", txt.Font).ToSize().Width; 
			int charheight = MeasureText(txt, "|", txt.Font).ToSize().Height; 

			// Width 160 with charwidth 8 gives 20 characters; at a new charwidth of 10 that
			// becomes 200.
			height_ratio = (float)txt.Height / (float)charheight;
			width_ratio = (float)txt.Width / (float)charwidth;

			txt.Font = this.Change_Font_Size(txt, new_size);

			charwidth = MeasureText(txt, "_", txt.Font).ToSize().Width; 
			charheight = MeasureText(txt, "|", txt.Font).ToSize().Height; 

			txt.Height = (int)(height_ratio * charheight);
			txt.Width = (int)(width_ratio * charwidth);

			// Limited so the box stays four character widths narrower than the form.
			if (txt.Width > (this.Width - (charwidth * 4))) {
				txt.Width = (this.Width - (charwidth * 4));
			}
		}

		/// <summary>
		/// Starts top at half the panel height, then takes the highest top and lowest bottom of
		/// undocked or top/bottom-docked children.
		/// </summary>
		private void Scale_A_Panel(Panel pnl) { 
			int top = pnl.Height / 2;
			int bottom = 0;
			int adjustment = 0;
			foreach (Control ctrl in pnl.Controls) { 
				if ((ctrl.Dock == DockStyle.None) ||
					(ctrl.Dock == DockStyle.Top) ||
					(ctrl.Dock ==DockStyle.Bottom)) {
					if (ctrl.Top < top) {
						top = ctrl.Top;
					}
					if ((ctrl.Top + ctrl.Height) > bottom) {
						bottom = ctrl.Top + ctrl.Height;
					}
				}
			}

			if (top > 0) {
				adjustment = top - 10;
			} else {
				adjustment = 0;
			}
			// Panel 200 tall with children from 20 to 150: top 20, adjustment 10, height 180.
			pnl.Height = bottom + top + adjustment;
		}

		private void Scale_A_DataGridView(DataGridView dgv, int new_size)
		{
			dgv.Font = this.Change_Font_Size(dgv, new_size);
		}


		public void Resize_Form_Controls(bool from_resize = false)	{
			/* resize all the controls based on CD User's Configuration: Font_Size */
			this.pushFreezeLayout();
			// The finally block always pops the freeze, so an exception while scaling cannot leave
			// pnlWorkSpace with redraw turned off.
			try {
				this.Change_Font_Sizes(this.Controls, cConfiguration.Font_Size, true);

					// now all the labels are properly located.. center the ones that need it.
				this.Center_Controls(this.Controls);
			}
			finally {
				this.popFreezeLayout();
			}
		}

		public void Make_Fonts_Larger(object sender, EventArgs e) {
			// Steps by 2 and saves only when below 22, so 20 becomes 22 and then stays; the form
			// is re-laid out in every case.
			if (cConfiguration.Font_Size < 22) {
				cConfiguration.Font_Size += 2;
				cUtilities.Save("", true);
			}
			this.Cursor = Cursors.WaitCursor;
            Resize_Form_Controls();
			this.Cursor = Cursors.Default;
        }

		public void Make_Fonts_Smaller(object sender, EventArgs e) {
			// Steps down by 2 and saves only when above 6.
			if (cConfiguration.Font_Size > 6) {
				cConfiguration.Font_Size  -= 2;
				cUtilities.Save("", true);
			}
			this.Cursor = Cursors.WaitCursor;
            Resize_Form_Controls();
			this.Cursor = Cursors.Default;
		}
		#endregion Entry/Exit
		#region Form Control Formatting

		/// <summary>
		/// Sizes a button from a character size: 8 by 14 gives 48 by 25, the height truncated.
		/// </summary>
		public void fix_buttonsize(Button btn, Size charsize) 
		{
			btn.Width = charsize.Width * 6;
			btn.Height = (int)(charsize.Height * 1.8);
		}
		#endregion Form Control Formatting

		#region Events

		public virtual void OnMinimize() {
		}

		public virtual void OnNormalize() {
		}

		public virtual void OnMaximize() {
		}

		/// <summary>
		/// Forwards the site id to whichever handler the derived form set in _onsitechanged.
		/// </summary>
		public void OnSiteChanged(string SiteId) {
			/* used on PC: notify current form that the site changed */
			if (this._onsitechanged != null) {
				this._onsitechanged(SiteId);
			}
		}
		#endregion Events

		#region From Resizing

		// suspend the screen drawing.. this is to remove some flicker and to 
		// allow us to resize controls without changing the visibility of the form.
		public static void SuspendDrawing(Control parent) {
			// A false wParam tells the window to stop redrawing until redraw is turned back on.
			SendMessage(parent.Handle, WM_SETREDRAW, false, 0);
		}

		public static void ResumeDrawing(Control parent) {
			SendMessage(parent.Handle, WM_SETREDRAW, true, 0);
			// Refresh repaints the changes made while drawing was suspended.
			parent.Refresh();
		}

		public void pushFreezeLayout() {
			if (this.freezeLayoutDepth == 0) {
				// Only a direct child of the form is looked up; without one, only the counter
				// changes.
				if (this.Controls.ContainsKey("pnlWorkSpace")) {
					frmEmbeddableForm.SuspendDrawing(this.Controls["pnlWorkSpace"]);
				}
			}
			this.freezeLayoutDepth++;
		}

		public void popFreezeLayout() {
			// Clamped at zero, so an extra pop keeps the count at 0 and resumes drawing again.
			this.freezeLayoutDepth = (this.freezeLayoutDepth > 0) ? this.freezeLayoutDepth - 1 : 0;
			if (this.freezeLayoutDepth == 0) {
				if (this.Controls.ContainsKey("pnlWorkSpace")) {
					frmEmbeddableForm.ResumeDrawing(this.Controls["pnlWorkSpace"]);
				}
			}
		}
		#endregion From Resizing


		#region Utility
		/// <summary>
		/// Scroll area reaches past the bottom-right control by the buffers: Right 500 and Bottom
		/// 300 give 510 by 310.
		/// </summary>
		public void SetupScrollBars(TableLayoutPanel parent, Control bottom_right_control, int buffer_right= 10, int buffer_bottom = 10) {
			parent.AutoScroll = true;
			parent.AutoScrollMinSize = new Size(bottom_right_control.Right + buffer_right, bottom_right_control.Bottom + buffer_bottom);
		}

		/// <summary>
		/// Same as the TableLayoutPanel overload, for plain panels.
		/// </summary>
		public void SetupScrollBars(Panel parent, Control bottom_right_control, int buffer_right= 10, int buffer_bottom = 10) {
			parent.AutoScroll = true;
			parent.AutoScrollMinSize = new Size(bottom_right_control.Right + buffer_right, bottom_right_control.Bottom + buffer_bottom);
		}
		#endregion
	}
}
