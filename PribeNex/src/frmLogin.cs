/*
 * Builds a login screen for the host window. Its Log In button fetches the user's settings, then
 * the sites of each client, from the gateway. These are stored on the shared cGlobal, the
 * credentials are saved to configuration, and the point-of-sale screen opens. BeforeEmbed refills
 * the fields from configuration before each showing and AfterEmbed places the focus. The gateway
 * client on Global is created once, but its URLs and proxy are set again on every attempt, so
 * configuration changes apply at the next login.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace PribeNex
{
    /// <summary>
    /// The first screen: the gateway user logs in, the user's settings and sites are loaded from
    /// the gateway, and the point-of-sale screen opens on the remembered or default site.
    /// </summary>
    public class frmLogin : frmEmbeddableForm
    {
        public TextBox txtUsername = new TextBox { Name = "txtUsername", Width = 220 };
        public TextBox txtPassword = new TextBox { Name = "txtPassword", Width = 220, UseSystemPasswordChar = true };
        public CheckBox chkRemember = new CheckBox { Name = "chkRemember", Text = "Remember user name", AutoSize = true };
        public Button btnLogin = new Button { Name = "btnLogin", Text = "Log In", AutoSize = true };
        /// <summary>
        /// A maximum width of 420 with height 0 lets long gateway messages wrap downward instead of
        /// widening the layout.
        /// </summary>
        public Label lblError = new Label { Name = "lblError", ForeColor = Color.Maroon, AutoSize = true, MaximumSize = new Size(420, 0) };

        public frmLogin(cGlobal global)
        {
            Global = global;
            BackColor = Color.White;
            var grid = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(20), Anchor = AnchorStyles.None };
            grid.Controls.Add(new Label { Text = "User Name", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            grid.Controls.Add(txtUsername, 1, 0);
            grid.Controls.Add(new Label { Text = "Password", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            grid.Controls.Add(txtPassword, 1, 1);
            grid.Controls.Add(chkRemember, 1, 2);
            grid.Controls.Add(btnLogin, 1, 3);
            grid.Controls.Add(lblError, 0, 4);
            grid.SetColumnSpan(lblError, 2);
            // Placing the grid, anchored to no side, in a single-cell panel that fills the form
            // keeps the grid centred as the form resizes.
            var outer = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 1 };
            outer.Controls.Add(grid, 0, 0);
            Controls.Add(outer);
            // AcceptButton makes Enter in either text box fire the Click handler and so call
            // Login.
            AcceptButton = btnLogin;
            btnLogin.Click += (s, e) => Login();
        }

        public override void BeforeEmbed()
        {
            txtUsername.Text = cConfiguration.TaldeTo_Gateway_Username ?? "";
            chkRemember.Checked = cConfiguration.TaldeTo_Remember_Credentials;
            // The password is never prefilled, even though a successful login writes it to
            // configuration.
            txtPassword.Text = "";
            lblError.Text = "";
        }

        public override void AfterEmbed()
        {
            // Focus goes to the first field still to fill: the user name when none is remembered,
            // otherwise the password.
            if (txtUsername.Text.Length == 0) txtUsername.Focus(); else txtPassword.Focus();
        }

        /// <summary>
        /// Logs in with the typed credentials. Returns true when the point-of-sale screen was
        /// opened; otherwise lblError holds the reason (the gateway's message for a refused login).
        /// </summary>
        public bool Login()
        {
            string username = txtUsername.Text.Trim();
            string password = txtPassword.Text;
            lblError.Text = "";
            // Only the user name is trimmed, so a name of spaces fails here while spaces in a
            // password are kept.
            if (username.Length == 0 || password.Length == 0)
            {
                lblError.Text = "Please enter your user name and password";
                return false;
            }
            // The finally block restores the cursor on every return path, including the refused,
            // no-site and exception paths.
            Cursor = Cursors.WaitCursor;
            try
            {
                if (Global.taldeTo == null) Global.taldeTo = new TaldeTo.TaldeTo();
                Global.taldeTo.transURL = cConfiguration.TaldeTo_Trans_URL;
                Global.taldeTo.statsURL = cConfiguration.TaldeTo_Stats_URL;
                Global.taldeTo.Proxy = Global.GetProxy();
                Global.taldeTo.UsePreconfigProxy = cConfiguration.proxy_preconfig;

                TaldeTo.Login.GetUserSettingsReply settings = Global.taldeTo.Login.GetUserSettings(username, password);
                // A null response counts as a refusal, and ToUpper makes the comparison
                // case-insensitive.
                if ((settings.response ?? "").ToUpper() != "SUCCESS")
                {
                    lblError.Text = string.IsNullOrWhiteSpace(settings.description) ? "Login failed" : settings.description;
                    cUtilities.Log("Login refused for " + username + " : " + settings.response + " " + settings.description);
                    return false;
                }

                // Every site of every client the user may use; a user without clients gets the
                // sites the gateway gives for client 0.
                Global.Sites.Clear();
                TaldeTo.Login.GetUserClientsReply clients = Global.taldeTo.Login.GetUserClients(username, password);
                // A failed clients reply gives an empty list, which the next line turns into the
                // single client 0.
                var clientids = (clients.response ?? "").ToUpper() == "SUCCESS" ? clients.clients.Select(c => cUtilities.safe_str_to_int(c.clientid, 0)).ToList() : new System.Collections.Generic.List<int>();
                if (clientids.Count == 0) clientids.Add(0);
                string siteerror = "";
                foreach (int clientid in clientids)
                {
                    TaldeTo.Login.GetUserClientSiteReply sites = Global.taldeTo.Login.GetUserClientSite(username, password, clientid, 0);
                    if ((sites.response ?? "").ToUpper() != "SUCCESS") { siteerror = sites.description; continue; }
                    // Sites are keyed by the site id as a string, so a site listed under two
                    // clients is stored once, the later entry replacing the earlier.
                    foreach (cSite site in sites.sites) Global.Sites[site.siteid.ToString()] = site;
                }
                // A client whose site request fails is skipped. Only the last failure's
                // description is kept, and it is shown only when no client produced any site.
                if (Global.Sites.Count == 0)
                {
                    lblError.Text = string.IsNullOrWhiteSpace(siteerror) ? "No sites are available to this user" : siteerror;
                    return false;
                }

                // Settings and credentials are stored only after at least one site was found.
                Global.UserSettings = settings;
                cConfiguration.TaldeTo_Gateway_Username = username;
                cConfiguration.TaldeTo_Gateway_Password = password;
                cConfiguration.TaldeTo_Remember_Credentials = chkRemember.Checked;
                cUtilities.Log("Logged in as " + username + " with " + Global.Sites.Count + " site(s)");

                // The remembered site first, then the user's default, then the first site.
                string siteid = cConfiguration.TaldeTo_Current_Site_Id;
                // Example: a remembered id of 12 that is missing from Sites falls back to the
                // default, say 7. If 7 is missing too, the first key in dictionary order is used.
                if (Global.FindSite(siteid) == null) siteid = settings.defaultsiteid.ToString();
                if (Global.FindSite(siteid) == null) siteid = Global.Sites.Keys.First();
                Global.MostRecentSiteId = siteid;
                Global.MainForm.LoadSites();
                // A default site id of -1 skips SelectSite, although MostRecentSiteId is still
                // set.
                if (settings.defaultsiteid != -1) Global.MainForm.SelectSite(siteid);
                cUtilities.Save("", true);

                txtPassword.Text = "";
                return Global.ShowForm(1, "frmPointOfSale");
            }
            catch (Exception ex)
            {
                // Any exception from the gateway calls or the later steps is reported as a failure
                // to contact the gateway.
                lblError.Text = "Unable to contact the gateway.  " + ex.Message;
                cUtilities.Log("Login exception : " + ex.Message);
                return false;
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }
    }
}
