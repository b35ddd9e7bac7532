/*
 * Models a two-level button menu on Windows Forms. Each cTransTypeButtonSet owns one
 * payment-method button and an ordered dictionary of cTransTypeButton children. Add fills that
 * dictionary with keys 0, 1, 2 and so on, and the index loops in Select rely on those keys. Select
 * chooses Current, either by text or from the first child flagged Selected, and then calls
 * UpdateButtons. UpdateButtons repaints every child from its Visible, Enabled and text state. The
 * Paint_* helpers set every colour a flat button uses for idle, hover and pressed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PribeNex
{
    /// <summary>
    /// Holds one child button: the text to show, the WinForms control it drives, its visibility and
    /// enabled flags, and optional callbacks. Parent is filled in only when the button is added to
    /// a set.
    /// </summary>
    public class cTransTypeButton
    {
        /// <summary>
        /// Shown on the control by UpdateButtons. It is also the key for matching in Select,
        /// FindByButtonText and the Current comparison. A blank or whitespace value hides the
        /// control.
        /// </summary>
        public String ButtonText;
        public System.Windows.Forms.Button TransTypeButton;
        public Boolean Visible;
        public Boolean Enabled;
        /// <summary>
        /// Marks the default choice. Select falls back to the first child with this flag when it
        /// gets no text, and FindDefaultButton also looks for it.
        /// </summary>
        public Boolean Selected;
        public dlgOnSelect OnSelect;
        public dlgOnSubmit OnSubmit;
        public dlgOnClear OnClear;
        public dlgOnCancel OnCancel;
        /// <summary>
        /// Starts as null and is set by cTransTypeButtonSet.Add.
        /// </summary>
        public cTransTypeButtonSet Parent;

        /// <summary>
        /// Static colours shared by the three Paint_* helpers. The set class keeps its own
        /// per-instance copies of the same RGB values.
        /// </summary>
        public static System.Drawing.Color swishGray = System.Drawing.Color.FromArgb(222, 233, 241);
        public static System.Drawing.Color swishBlue = System.Drawing.Color.FromArgb(226, 241, 252);
        public static System.Drawing.Color logoBlue = System.Drawing.Color.FromArgb(52, 121, 174);
        public static System.Drawing.Color disableColor = Color.WhiteSmoke;

        public cTransTypeButton(String button_text,
                                System.Windows.Forms.Button transtype_button,
                                Boolean visible,
                                Boolean enabled,
                                Boolean selected,
                                dlgOnSelect onselect = null,
                                dlgOnSubmit onsubmit = null,
                                dlgOnClear onclear = null,
                                dlgOnCancel oncancel = null)
        {
            this.ButtonText = button_text;
            this.TransTypeButton = transtype_button;
            this.Visible = visible;
            this.Enabled = enabled;
            this.Selected = selected;
            this.OnSelect = onselect;
            this.OnSubmit = onsubmit;
            this.OnClear = onclear;
            this.OnCancel = oncancel;
            this.Parent = null;
        }

        /// <summary>
        /// Sets idle background, text, border, hover and pressed colours together. A partial set
        /// would leave colours from an earlier state on the control.
        /// </summary>
        public static void Paint_Selected(System.Windows.Forms.Button btn)
        {
            btn.BackColor = cTransTypeButton.logoBlue;
            btn.ForeColor = System.Drawing.Color.White;
            btn.FlatAppearance.BorderColor = cTransTypeButton.logoBlue;
            btn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.DarkBlue;
            btn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
        }
        
        public static void Paint_UnSelected(System.Windows.Forms.Button btn)
        {
            btn.BackColor = cTransTypeButton.swishBlue;
            btn.ForeColor = System.Drawing.Color.Navy;
            btn.FlatAppearance.BorderColor = cTransTypeButton.swishBlue;
            btn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PowderBlue;
            btn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.PowderBlue;
        }
        
        /// <summary>
        /// Unlike the set's Disabled_Paint, this uses a LightGray border rather than WhiteSmoke, so
        /// a disabled child keeps a visible outline.
        /// </summary>
        public static void Paint_Disabled(System.Windows.Forms.Button btn)
        {
            btn.BackColor = cTransTypeButton.disableColor;
            btn.ForeColor = System.Drawing.Color.Silver;
            btn.FlatAppearance.BorderColor = System.Drawing.Color.LightGray;
            btn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            btn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.WhiteSmoke;
        }
        
        /// <summary>
        /// These instance wrappers let the set repaint a child without reaching into its control.
        /// </summary>
        internal void Selected_Paint()
        {
            cTransTypeButton.Paint_Selected(this.TransTypeButton);
        }

        internal void UnSelected_Paint()
        {
            cTransTypeButton.Paint_UnSelected(this.TransTypeButton);
        }
        
        internal void Disabled_Paint()
        {
            cTransTypeButton.Paint_Disabled(this.TransTypeButton);
        }
    }
    
    /// <summary>
    /// Groups the transaction-type buttons shown under one payment-method button. Current is the
    /// child picked by the last Select, or null when nothing matched.
    /// </summary>
    public class cTransTypeButtonSet
    {
        public String ButtonText;
        public System.Windows.Forms.Button PaymentMethodButton;
        public Boolean PaymentMethodButtonEnabled;
        /// <summary>
        /// Keys are insertion positions assigned by Add. Select walks them as 0..Count-1, so
        /// removing entries would break its lookups.
        /// </summary>
        public Dictionary<Int32, cTransTypeButton> TransTypeButtons;
        /// <summary>
        /// Never set by any code in this class; the constructor leaves it null.
        /// </summary>
        public cPaymentMethodButtonSet Parent;
        public cTransTypeButton Current;

        public System.Drawing.Color swishGray = System.Drawing.Color.FromArgb(222, 233, 241);
        public System.Drawing.Color swishBlue = System.Drawing.Color.FromArgb(226, 241, 252);
        public System.Drawing.Color logoBlue = System.Drawing.Color.FromArgb(52, 121, 174);
        
        public cTransTypeButtonSet(String button_text, System.Windows.Forms.Button paymentmethod_button)
        {
            this.ButtonText = button_text;
            this.PaymentMethodButton = paymentmethod_button;
            this.PaymentMethodButtonEnabled = true;
            this.TransTypeButtons = new Dictionary<int, cTransTypeButton>();
            this.Parent = null;
        }
        
        /// <summary>
        /// The key is the count before insertion: the first button gets 0 and the second gets 1.
        /// The child's Parent is pointed back at this set.
        /// </summary>
        public void Add(cTransTypeButton transtype_button)
        {
            transtype_button.Parent = this;
            this.TransTypeButtons.Add(this.TransTypeButtons.Count, transtype_button);
        }
        
        internal void Selected_Paint()
        {
            this.PaymentMethodButton.BackColor = this.logoBlue;
            this.PaymentMethodButton.ForeColor = System.Drawing.Color.White;
            this.PaymentMethodButton.FlatAppearance.BorderColor = this.logoBlue;
            this.PaymentMethodButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.DarkBlue;
            this.PaymentMethodButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
        }

        internal void UnSelected_Paint()
        {
            this.PaymentMethodButton.BackColor = this.swishBlue;
            this.PaymentMethodButton.ForeColor = System.Drawing.Color.Navy;
            this.PaymentMethodButton.FlatAppearance.BorderColor = this.swishBlue;
            this.PaymentMethodButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.PowderBlue;
            this.PaymentMethodButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.PowderBlue;
        }
        
        internal void Disabled_Paint()
        {
            this.PaymentMethodButton.BackColor = Color.WhiteSmoke;
            this.PaymentMethodButton.ForeColor = Color.Silver;
            this.PaymentMethodButton.FlatAppearance.BorderColor = Color.WhiteSmoke;
            this.PaymentMethodButton.FlatAppearance.MouseOverBackColor = Color.WhiteSmoke;
            this.PaymentMethodButton.FlatAppearance.MouseDownBackColor = Color.WhiteSmoke;
        }

        /// <summary>
        /// Current is reset first, so text with no match leaves nothing selected. An empty argument
        /// is replaced by the text of the first child with Selected set. Matching ignores case and
        /// outer spaces, so " credit " finds "Credit". The first match in key order wins, and
        /// UpdateButtons then repaints the whole set.
        /// </summary>
        public void Select(String transtypebutton_text = "")
        {
            this.Current = null;
            if (transtypebutton_text == "")
            {
                // If no child has Selected, the text stays "". Then only a child whose trimmed
                // text is also empty could match.
                for (Int32 ctr = 0; ctr < this.TransTypeButtons.Count; ctr++)
                {
                    if (this.TransTypeButtons[ctr].Selected)
                    {
                        transtypebutton_text = this.TransTypeButtons[ctr].ButtonText;
                        break;
                    }
                }
            }
            for (Int32 ctr = 0; ctr < this.TransTypeButtons.Count; ctr++)
            {
                if ((this.TransTypeButtons.ContainsKey(ctr)) && (transtypebutton_text.Trim().ToUpper() == this.TransTypeButtons[ctr].ButtonText.Trim().ToUpper()))
                {
                    this.Current = this.TransTypeButtons[ctr];
                    break;
                }
            }
            this.UpdateButtons();
        }

        /// <summary>
        /// Every child gets its Text refreshed. Children that are hidden or have blank text are
        /// made invisible and not repainted. Visible, enabled children are painted selected when
        /// their text exactly equals Current's text, which is case-sensitive, and unselected
        /// otherwise. With Current null, all enabled children look unselected. Visible but disabled
        /// children get the disabled style whatever the selection.
        /// </summary>
        public void UpdateButtons()
        {
            Int32 ctr = 1;
            foreach (cTransTypeButton ptr in this.TransTypeButtons.Values)
            {
                ctr++;
                ptr.TransTypeButton.Text = ptr.ButtonText;
                if ((ptr.Visible) && (!String.IsNullOrWhiteSpace(ptr.ButtonText)))
                {
                    ptr.TransTypeButton.Visible = true;
                    if (ptr.Enabled)
                    {
                        if (this.Current != null)
                        {
                            // The comparison is by text rather than by reference. Two children
                            // with the same text both appear selected.
                            if (ptr.ButtonText == this.Current.ButtonText)
                            {
                                ptr.Selected_Paint();
                            }
                            else
                            {
                                ptr.UnSelected_Paint();
                            }
                        }
                        else
                        {
                            ptr.UnSelected_Paint();
                        }
                    }
                    else
                    {
                        ptr.Disabled_Paint();
                    }
                }
                else
                {
                    ptr.TransTypeButton.Visible = false;
                }
            }
        }

        /// <summary>
        /// Returns the control of the first visible, Selected child with non-blank text, in key
        /// order. Returns null if there is none. This ignores Enabled and Current.
        /// </summary>
        public System.Windows.Forms.Button FindDefaultButton()
        {
            foreach (cTransTypeButton ptr in this.TransTypeButtons.Values)
            {
                if ((ptr.Visible) && (ptr.Selected) && (!String.IsNullOrWhiteSpace(ptr.ButtonText)))
                {
                    return ptr.TransTypeButton;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches ignore case but not outer spaces. With the default ignoreInvisible=true, hidden
        /// children are passed over and the search goes on. Passing false returns the first match
        /// even if it is hidden.
        /// </summary>
        public cTransTypeButton FindByButtonText(String buttontext, Boolean ignoreInvisible = true)
        {
            foreach (cTransTypeButton ptr in this.TransTypeButtons.Values)
            {
                if (ptr.ButtonText.ToUpper() == buttontext.ToUpper())
                {
                    if ((!ignoreInvisible) || (ptr.Visible))
                    {
                        return ptr;
                    }
                }
            }
            return null;
        }
    }
}
