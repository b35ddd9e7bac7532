/*
 * Keeps a WinForms form minimized, normal or maximized while remembering its normal position and
 * size in the public top, left, height and width fields. Each state method updates the tracked
 * state and cConfiguration.MainForm_State. It then changes the form through Invoke when called off
 * the form's UI thread. The locked flag is raised while these methods move or resize the form.
 * Update copies the form's bounds into the stored fields, so it does nothing during those changes.
 */
namespace PribeNex
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Threading;

    public class cFormSizeManager
    {
        public int top = 0;
        public int left = 0;
        public int height = 0;
        public int width = 0;

        private Form _form;
        public bool locked = false;
        public bool topmost = false;

        /// <summary>
        /// Default for whether Minimize is suppressed; ShowWindowSafe also drops the minimize
        /// command when this is set.
        /// </summary>
        public bool suppress_minimize_calls = false;

        #region STUFF FOR MINIMIZE/SHOW

        //  Values of nCmdShow (for ShowWindow method)
        const int SW_SHOW = 5;
        const int SW_MINIMIZED = 6;
        private const int WM_ACTIVATE = 6;

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool ShowWindow(IntPtr HWnd, int nCmdShow);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool PostMessage(IntPtr HWnd, int nCmdShow, ushort wparam, uint lParam);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SendMessage(IntPtr HWnd, int nCmdShow, ushort wparam, uint lParam);

        [DllImport("user32.dll", SetLastError = true)]
        static extern bool SetActiveWindow(IntPtr HWnd);

        #endregion

        #region WINDOW STATE PROPERTIES
        /// <summary>
        /// Reports the tracked state, not the form's own WindowState.
        /// </summary>
        public bool is_minimized
        {
            get
            {
                return current_window_state == eWindowStates.minimized;
            }
            set
            {
                Minimize(true);
            }
        }

        public bool is_normal
        {
            get
            {
                return current_window_state == eWindowStates.normal;
            }
            set
            {
                Normalize();
            }
        }

        public bool is_maximized
        {
            get
            {
                return current_window_state == eWindowStates.maximized;
            }
            set
            {
                Maximize();
            }
        }
        #endregion

        /// <summary>
        /// Normalize and Maximize do nothing while this already equals their target; Minimize skips
        /// only its bounds step.
        /// </summary>
        public eWindowStates current_window_state = eWindowStates.normal;

        /// <summary>
        /// A -1 argument takes that value from the form. The tracked state is first set to
        /// something other than the requested one, so the matching method does its full work. A
        /// request for normal starts from maximized; anything else starts from normal.
        /// </summary>
        public cFormSizeManager(Form form, eWindowStates initial_window_state, int _top = -1, int _left = -1, int _height = -1, int _width = -1, bool Suppress_Minimize_Calls = false)
        {
            _form = form;
            suppress_minimize_calls = Suppress_Minimize_Calls;

            top = (_top == -1 ? form.Top : _top);
            left = (_left == -1 ? form.Left : _left);
            height = (_height == -1 ? form.Height : _height);
            width = (_width == -1 ? form.Width : _width);
            current_window_state = (initial_window_state == eWindowStates.normal ? eWindowStates.maximized : eWindowStates.normal);

            switch (initial_window_state)
            {
                case eWindowStates.minimized:
                    Minimize(true);
                    break;
                case eWindowStates.normal:
                    Normalize();
                    break;
                case eWindowStates.maximized:
                    Maximize();
                    break;

            }
        }

        /// <summary>
        /// The window is made active before a minimize, and the minimize itself is dropped when
        /// suppress_minimize_calls is set; other commands always reach ShowWindow.
        /// </summary>
        private void ShowWindowSafe(IntPtr hWnd, int nCmdShow)
        {
            if (nCmdShow == SW_MINIMIZED)
            {
                SetActiveWindow(hWnd);
            }

            bool displayResult = true;

            if (this.suppress_minimize_calls && nCmdShow == SW_MINIMIZED)
            {
                displayResult = false;
            }

            if (displayResult)
            {
                if (!ShowWindow(hWnd, nCmdShow))
                {
                    Marshal.GetLastWin32Error();
                }
            }
        }

        /// <summary>
        /// Suppression comes from suppress_minimize_calls unless
        /// cConfiguration.IgnoreFileProcessingAutoMinimize is set, in which case it is the negated
        /// overwrite value. Example: with the flag set and the overwrite value true, the body runs
        /// whatever suppress_minimize_calls says.
        /// </summary>
        public void Minimize(bool call_host_page = true)
        {
            bool minimize_is_suppressed = this.suppress_minimize_calls;
            if (cConfiguration.IgnoreFileProcessingAutoMinimize)
            {
                minimize_is_suppressed = !(cConfiguration.IgnoreFileProcessingAutoMinimizeOverwriteValue);
            }

            if (!minimize_is_suppressed)
            {
                cUtilities.Log_with_no_return_value("MINIMIZE, eWindowStates.minimized=" + eWindowStates.minimized.ToString() + ",current_window_state=" + this.current_window_state.ToString() + ",MainFormState=" + cConfiguration.MainForm_State.ToString());
                cConfiguration.MainForm_State = (int)eWindowStates.minimized;


                // On entering the minimized state, the form is put back to the stored normal
                // bounds and TopMost is cleared. This happens under the lock, so Update does not
                // record these values.
                if (this.current_window_state != eWindowStates.minimized)
                {
                    this.current_window_state = eWindowStates.minimized;
                    bool prior_locked = locked;
                    locked = true;

                    if (_form.InvokeRequired)
                    {
                        _form.Invoke((ThreadStart)(() =>
                        {
                            _form.Location = new Point(left, top);
                            _form.Size = new Size(width, height);
                            _form.TopMost = false;
                        }));
                    }
                    else
                    {
                        _form.Location = new Point(left, top);
                        _form.Size = new Size(width, height);
                        _form.TopMost = false;
                    }

                    locked = prior_locked;
                }

                // The minimize command is sent even when the tracked state was already minimized.
                if (_form.InvokeRequired)
                {
                    _form.Invoke((ThreadStart)(() =>
                    {
                        ShowWindowSafe(_form.Handle, SW_MINIMIZED);
                    }));
                }
                else
                {
                    ShowWindowSafe(_form.Handle, SW_MINIMIZED);
                }


            }
            else
            {
                cUtilities.Log_with_no_return_value("MINIMIZE (suppressed)");
            }
        }

        /// <summary>
        /// Restores the Normal window state, stored size and topmost setting, then moves the form
        /// to the stored position; only the move happens under the lock.
        /// </summary>
        public void Normalize()
        {
            cUtilities.Log_with_no_return_value("NORMALIZE");
            cConfiguration.MainForm_State = (int)eWindowStates.normal;

            if (this.current_window_state != eWindowStates.normal)
            {
                this.current_window_state = eWindowStates.normal;

                if (_form.InvokeRequired)
                {
                    _form.Invoke((ThreadStart)(() =>
                    {
                        _form.WindowState = FormWindowState.Normal;
                        _form.Size = new Size(width, height);
                        _form.TopMost = topmost;
                    }));
                }
                else
                {
                    _form.WindowState = FormWindowState.Normal;
                    _form.Size = new Size(width, height);
                    _form.TopMost = topmost;
                }

                bool prior_locked = locked;
                locked = true;

                if (_form.InvokeRequired)
                {
                    _form.Invoke((ThreadStart)(() =>
                    {
                        _form.Location = new Point(left, top);
                    }));
                }
                else
                {
                    _form.Location = new Point(left, top);
                }

                locked = prior_locked;
            }
        }

        /// <summary>
        /// Does not use FormWindowState.Maximized. The form stays Normal and is sized to the
        /// working area of its screen, which leaves out the taskbar.
        /// </summary>
        public void Maximize()
        {
            cUtilities.Log_with_no_return_value("MAXIMIZE");
            cConfiguration.MainForm_State = (int)eWindowStates.maximized;

            if (this.current_window_state != eWindowStates.maximized)
            {
                this.current_window_state = eWindowStates.maximized;

                if (_form.InvokeRequired)
                {
                    _form.Invoke((ThreadStart)(() =>
                    {
                        _form.WindowState = FormWindowState.Normal;
                        _form.TopMost = topmost;
                    }));
                }
                else
                {
                    _form.WindowState = FormWindowState.Normal;
                    _form.TopMost = topmost;
                }

                bool prior_locked = locked;
                locked = true;

                // These locals shadow the fields, so the stored normal bounds survive and
                // Normalize can restore them.
                var screen = Screen.FromControl(_form);
                var left = screen.WorkingArea.Left;
                var top = screen.WorkingArea.Top;
                var width = screen.WorkingArea.Width;
                var height = screen.WorkingArea.Height;

                if (_form.InvokeRequired)
                {
                    _form.Invoke((ThreadStart)(() =>
                    {
                        _form.Location = new Point(left, top);
                        _form.Size = new Size(width, height);
                    }));
                }
                else
                {
                    _form.Location = new Point(left, top);
                    _form.Size = new Size(width, height);
                }

                locked = prior_locked;
            }
        }

        /// <summary>
        /// Skipped while a state method holds the lock. The finally block releases the lock even if
        /// reading the form throws.
        /// </summary>
        public void Update()
        {
            if (!locked)
            {
                locked = true;

                try
                {
                    top = _form.Top;
                    left = _form.Left;
                    height = _form.Height;
                    width = _form.Width;
                }
                finally
                {
                    locked = false;
                }
            }
        }

        /// <summary>
        /// Tests the form's corners in turn (top-right, top-left, bottom-right, bottom-left)
        /// against the bounds of the screen holding most of the form, stopping at the first corner
        /// inside. Rectangle.Contains excludes the right and bottom edges. So a form on a 1920-wide
        /// screen with Left 1000 and Width 920 has Right 1920, fails the first test and passes on
        /// the top-left corner.
        /// </summary>
        internal void Validate()
        {
            bool isValid = false;
            var screen = Screen.FromControl(_form);

            if (screen != null)
            {
                Point checker = new Point(_form.Right, _form.Top);
                isValid = screen.Bounds.Contains(checker);

                if (!isValid)
                {
                    checker = new Point(_form.Left, _form.Top);
                    isValid = screen.Bounds.Contains(checker);
                }



                if (!isValid)
                {
                    checker = new Point(_form.Right, _form.Bottom);
                    isValid = screen.Bounds.Contains(checker);
                }

                if (!isValid)
                {
                    checker = new Point(_form.Left, _form.Bottom);
                    isValid = screen.Bounds.Contains(checker);
                }
            }
        }
    }
}
