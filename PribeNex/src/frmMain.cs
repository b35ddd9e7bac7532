using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PribeNex
{
    /// <summary>
    /// The host window (Global.MainForm): a menu of the registered screens, the site chooser and
    /// the workspace in which cGlobal.ShowForm embeds the current screen.
    /// </summary>
    public class frmMain : Form
    {
        public cGlobal Global;
        public cFormSizeManager formsize_manager;
        public Label lblFileProcessing = new Label { Text = "File Processing", ForeColor = Color.Maroon, AutoSize = true, Visible = false, Padding = new Padding(6) };
        public Label lblUpdate = new Label { Text = "Update Available", ForeColor = Color.DarkGreen, AutoSize = true, Visible = false, Padding = new Padding(6) };
        public ComboBox cmbSite = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 320 };
        public MenuStrip mnuMain = new MenuStrip();
        public Panel pnlWorkSpace = new Panel { Dock = DockStyle.Fill, Name = "pnlWorkSpace" };
        private cUpdatesXML.VersionUpdateStatus updateStatus = cUpdatesXML.VersionUpdateStatus.NotNeeded;
        private bool loadingSites = false;

        // Menu captions of the registered screens; a screen not listed here is reached from others.
        private static readonly string[][] menu = {
            new[] { "Point of Sale", "FRMPOINTOFSALE" }, new[] { "Recent Transactions", "FRMRECENTTRX" },
            new[] { "Setup: General", "FRMSETUPGENERAL" }, new[] { "Setup: Transaction", "FRMSETUPTRANSACTION" },
            new[] { "Setup: Readers", "FRMSETUPREADERS" }, new[] { "Setup: Pinpad", "FRMSETUPPINPAD" },
            new[] { "Setup: Pinpad Reboot", "FRMSETUPPINPADREBOOT" }, new[] { "Setup: POSVPN", "FRMSETUPPOSVPN" },
            new[] { "Setup: File Processing", "FRMSETUPFILEPROC" }, new[] { "Setup: Configuration File", "FRMSELECTCONFIGFILE" },
            new[] { "Security", "FRMSECURITY" } };

        public frmMain(cGlobal global)
        {
            Global = global;
            Global.MainForm = this;
            Text = "TaldeTo for PC";
            StartPosition = FormStartPosition.Manual;
            Width = 800;
            Height = 600;

            var mnuScreens = new ToolStripMenuItem("&Screens");
            foreach (string[] item in menu)
            {
                string key = item[1];
                mnuScreens.DropDownItems.Add(item[0], null, (s, e) => ShowScreen(key));
            }
            mnuScreens.DropDownItems.Add(new ToolStripSeparator());
            mnuScreens.DropDownItems.Add("E&xit", null, (s, e) => Close());
            mnuMain.Items.Add(mnuScreens);

            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, BackColor = Global.swishGray };
            bar.Controls.Add(new Label { Text = "Site:", AutoSize = true, Padding = new Padding(6) });
            bar.Controls.Add(cmbSite);
            bar.Controls.Add(lblFileProcessing);
            bar.Controls.Add(lblUpdate);
            cmbSite.SelectionChangeCommitted += (s, e) => OnSiteChosen();

            Controls.Add(pnlWorkSpace);
            Controls.Add(bar);
            Controls.Add(mnuMain);
            MainMenuStrip = mnuMain;

            formsize_manager = new cFormSizeManager(this, (eWindowStates)cConfiguration.MainForm_State, cConfiguration.MainForm_Top, cConfiguration.MainForm_Left, cConfiguration.MainForm_Height, cConfiguration.MainForm_Width);
            FormClosing += (s, e) => Global.disconnect_emv_device(true, true, true);
        }

        /// <summary>Menu entries open only once a user is logged in.</summary>
        private void ShowScreen(string key)
        {
            if (Global.Sites.Count == 0) key = Global.FirstForm.ToUpper();
            Global.ShowForm((int)cGlobal.FormID.MAIN, key);
        }

        /// <summary>Puts the new screen in the workspace in place of the current one.</summary>
        public void Embed(frmEmbeddableForm current, frmEmbeddableForm next)
        {
            bool added = next.Parent != pnlWorkSpace;
            pnlWorkSpace.SuspendLayout();
            if (current != null && current != next)
            {
                current.Hide();
            }
            if (next.Parent != pnlWorkSpace)
            {
                next.TopLevel = false;
                next.FormBorderStyle = FormBorderStyle.None;
                next.Dock = DockStyle.Fill;
                pnlWorkSpace.Controls.Add(next);
            }
            next.Show();
            if (added) ReparentParked(next);
            next.BringToFront();
            pnlWorkSpace.ResumeLayout();
        }

        /// <summary>
        /// Under Mono a control whose window is made before its parent's (the screens measure text
        /// through CreateGraphics in their constructors) is parked under a hidden window, and one
        /// hidden at that time is never moved back, so it stays unseen when shown later. Once the
        /// screen is in place each control's window is handed to its parent; on Windows there is
        /// no such parking and nothing is done. A handed window goes on top of its siblings, so the
        /// last in the z-order goes first and the front one (index 0) ends on top. A control with no
        /// window yet gets one here, after its parent's, so none is made before its parent's and parked.
        /// </summary>
        private static void ReparentParked(Control parent)
        {
            var setParent = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI")?.GetMethod("SetParent", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            if (setParent == null) return;
            foreach (Control c in parent.Controls.Cast<Control>().Reverse())
            {
                setParent.Invoke(null, new object[] { c.Handle, parent.Handle });
                ReparentParked(c);
            }
        }

        /// <summary>Fills the site chooser from Global.Sites.</summary>
        public void LoadSites()
        {
            loadingSites = true;
            cmbSite.Items.Clear();
            foreach (cSite site in Global.Sites.Values)
                cmbSite.Items.Add(new cComboboxItem(site.siteid + " - " + site.sitename, site.siteid.ToString()));
            loadingSites = false;
        }

        /// <summary>
        /// Makes the site current (an unknown id, such as "0", leaves no site chosen) and
        /// remembers it; the caller tells the screen.
        /// </summary>
        public void SelectSite(string siteid)
        {
            siteid = (siteid ?? "").Trim();
            cSite site = Global.FindSite(siteid);
            Global.Current_Site = site;
            Global.Current_Site_Id = site == null ? "0" : site.siteid.ToString();
            if (site != null)
            {
                Global.Current_Client_Id = site.clientid.ToString();
                Global.MostRecentSiteId = Global.Current_Site_Id;
                cConfiguration.TaldeTo_Current_Site_Id = Global.Current_Site_Id;
            }
            if (!loadingSites)
            {
                loadingSites = true;
                cUtilities.ComboBox_Select_By_Value(cmbSite, Global.Current_Site_Id, -1);
                loadingSites = false;
            }
            UpdateTitle(Global, updateStatus);
        }

        private void OnSiteChosen()
        {
            if (loadingSites || cmbSite.SelectedItem == null) return;
            string siteid = ((cComboboxItem)cmbSite.SelectedItem).Value;
            SelectSite(siteid);
            frmEmbeddableForm current;
            if (Global.Instantiated_Forms.TryGetValue(Global.Current_Embedded_Form_Name, out current))
                current.OnSiteChanged(siteid);
        }

        public void UpdateTitle(cGlobal global, cUpdatesXML.VersionUpdateStatus status)
        {
            updateStatus = status;
            string title = global.ProgramName + " " + global.ProgramVersion;
            if (global.Current_Site != null) title += " - " + global.Current_Site.sitename;
            if (status == cUpdatesXML.VersionUpdateStatus.Available) title += " (update available)";
            if (status == cUpdatesXML.VersionUpdateStatus.Required) title += " (update required)";
            Text = title.Trim();
        }

        public void SetUpdateLabelVisibility()
        {
            lblUpdate.Visible = updateStatus != cUpdatesXML.VersionUpdateStatus.NotNeeded;
            lblUpdate.Text = updateStatus == cUpdatesXML.VersionUpdateStatus.Required ? "Update Required" : "Update Available";
        }

        /// <summary>Opens the point-of-sale screen on a past transaction (a void or tip edit).</summary>
        public void LoadPOSFromGateId(int gateid, string transtype, string cardtype)
        {
            Global.ShowForm((int)cGlobal.FormID.POINTOFSALE, "FRMPOINTOFSALE");
            frmEmbeddableForm pos;
            if (Global.Instantiated_Forms.TryGetValue("FRMPOINTOFSALE", out pos))
                ((frmPointOfSale)pos).LoadFromGateId(gateid, transtype, cardtype);
        }
    }
}
