/*
 * Lets the user choose between the fixed configuration file beside the executable and a file of
 * their own, then applies the choice. OnEmbed reads cUtilities.CurrentConfigFilename to preset the
 * radio buttons and text box, and the radio buttons' CheckedChanged shows or hides the file name
 * box and Browse button. Save writes the current configuration to the chosen file with
 * cUtilities.Save, records that file in the per-user registry value cfgpath, and updates
 * CurrentConfigFilename. Choosing the default clears cfgpath instead. Save and Cancel both hand
 * control back through Global.ShowForm with nextFormName.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace PribeNex
{
    public partial class frmSelectConfigFile
        : frmEmbeddableForm
    {
        public frmSelectConfigFile(cGlobal global)
            : base()
        {
            // InitializeComponent must run first: it creates the controls that the resizing setup
            // walks through this.Controls.
            this.InitializeComponent();
            this.Global = global;
            this.Initialize_Form_Resizing_Controls(this.Controls);
            this.Install_SelectAll_Handlers();
        }

        #region resize

        private void frmSetup_Resize(object sender, EventArgs e)
        {
            // Runs on every resize of the form, so controls re-lay out whenever the embedded form
            // changes size.
            this.Resize_Form_Controls(false);
        }

        #endregion resize

        #region public overrides

        public override void OnEmbed()
        {
            base.OnEmbed();
            // The match is case-insensitive against the full path of TaldeTo.cfg beside the
            // executable. Any other path counts as user-specific.
            if (String.Compare(cUtilities.CurrentConfigFilename, Path.GetDirectoryName(Path.GetFullPath(Assembly.GetEntryAssembly().Location)) + "\\TaldeTo.cfg", true) == 0)
            {
                this.radDefault.Checked = true;
            }
            else
            {
                // Checking this radio button fires ManageTextboxVisibility, which shows the file
                // name box and Browse button.
                this.radUserSpecific.Checked = true;
                this.txtUserSpecificFilename.Text = cUtilities.CurrentConfigFilename;
                String thisexedir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetEntryAssembly().Location));
                // A file in the executable's folder is shown by its name alone, matching what Save
                // and Browse put in the box; this comparison is case-sensitive.
                if (String.Compare(Path.GetDirectoryName(cUtilities.CurrentConfigFilename), thisexedir) == 0)
                {
                    this.txtUserSpecificFilename.Text = Path.GetFileName(cUtilities.CurrentConfigFilename);
                }
                else
                {
                    this.txtUserSpecificFilename.Text = cUtilities.CurrentConfigFilename;
                }
            }
            // Focus goes to the Default button even when User Specific is the checked one.
            this.radDefault.Focus();
        }

        public override bool OnUnEmbed(string next_embedded_formname)
        {
            // Returns true with no checks, whatever form comes next.
            return true;
        }

        #endregion public overrides

        #region manage visibility of filename-input

        private void ManageTextboxVisibility(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so the box and Browse button follow
            // radUserSpecific whichever button changed.
            this.txtUserSpecificFilename.Visible = this.btnBrowse.Visible = this.radUserSpecific.Checked;
        }

        #endregion manage visibility of filename-input

        #region file browser

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // For an empty box, or a bare name such as "a.cfg" whose GetDirectoryName is "", the
            // dialog opens in the executable's folder; "D:\cfgs\a.cfg" opens it in "D:\cfgs".
            string initialdir = "";
            string thisexedir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetEntryAssembly().Location));
            if (!String.IsNullOrEmpty(this.txtUserSpecificFilename.Text))
            {
                initialdir = Path.GetDirectoryName(this.txtUserSpecificFilename.Text);
            }
            if (String.IsNullOrEmpty(initialdir))
            {
                initialdir = thisexedir;
            }
            this.savDlg.FileName = this.txtUserSpecificFilename.Text;
            this.savDlg.RestoreDirectory = true;
            this.savDlg.InitialDirectory = initialdir;
            // Nothing changes if the dialog is cancelled.
            if (this.savDlg.ShowDialog() == DialogResult.OK)
            {
                if (String.Compare(Path.GetDirectoryName(this.savDlg.FileName), thisexedir) == 0)
                {
                    this.txtUserSpecificFilename.Text = Path.GetFileName(this.savDlg.FileName);
                }
                else
                {
                    this.txtUserSpecificFilename.Text = this.savDlg.FileName;
                }
            }
        }

        #endregion file browser

        #region save logic

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (this.radUserSpecific.Checked)
            {
                string newfilename = this.txtUserSpecificFilename.Text;
                string registerfilename;
                string thisexedir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetEntryAssembly().Location));
                // Only a missing extension adds ".cfg": "mycfg" becomes "mycfg.cfg", while
                // "my.settings" keeps its own extension.
                if (String.IsNullOrEmpty(Path.GetExtension(newfilename)))
                {
                    newfilename += ".cfg";
                }

                string newfiledir = Path.GetDirectoryName(newfilename);
                if (String.Compare(newfiledir, thisexedir) == 0)
                {
                    this.txtUserSpecificFilename.Text = Path.GetFileName(cUtilities.CurrentConfigFilename);
                }
                // A bare name is written beside the executable but stored in the registry without
                // a path: "mycfg.cfg" is saved to the executable's folder plus "\mycfg.cfg" and
                // cfgpath holds "mycfg.cfg".
                if (Path.GetDirectoryName(newfilename) == "")
                {
                    registerfilename = String.Copy(newfilename);
                    newfilename = Path.Combine(thisexedir, newfilename);
                }
                else
                {
                    // A full path that points into the executable's folder is cut to the file
                    // name for the registry value, while the file is written at the full path.
                    if (String.Compare(newfiledir, thisexedir) == 0)
                    {
                        registerfilename = Path.GetFileName(newfilename);
                    }
                    else
                    {
                        registerfilename = newfilename;
                    }
                }

                // The file is written before the registry and CurrentConfigFilename change, so if
                // Save throws, neither of them is updated.
                cUtilities.Save(newfilename, true);
                AnnounceNewConfigCreated(newfilename);
                StoreSelectedConfigFileToRegistry(registerfilename);
                cUtilities.CurrentConfigFilename = String.Copy(newfilename);
            }
            else
            {
                ClearConfigFileFromRegistry();
                // The default path is built the same way as in OnEmbed, so the next embed presets
                // the Default button.
                cUtilities.CurrentConfigFilename = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetEntryAssembly().Location)) + "\\TaldeTo.cfg";
            }
            this.Global.ShowForm(SCD_FORM.GEST_SAVE, nextFormName);
        }

        private void StoreSelectedConfigFileToRegistry(string configfilename)
        {
            if (!String.IsNullOrWhiteSpace(configfilename))
            {
                string thisexedir = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetEntryAssembly().Location)).ToUpper().Trim();
                // The folders are compared after upper-casing and trimming, so a path in the
                // executable's folder is cut to its file name whatever its letter case.
                if (Path.GetDirectoryName(configfilename).ToUpper().Trim() == thisexedir)
                {
                    Registry.SetValue("HKEY_CURRENT_USER\\Software\\TALDETO INC\\TaldeTo For PC\\exepath", "cfgpath", Path.GetFileName(configfilename));
                }
                else
                {
                    Registry.SetValue("HKEY_CURRENT_USER\\Software\\TALDETO INC\\TaldeTo For PC\\exepath", "cfgpath", configfilename);
                }
            }
            else
            {
                // An empty or whitespace name clears cfgpath rather than writing it.
                this.ClearConfigFileFromRegistry();
            }
        }

        private void ClearConfigFileFromRegistry()
        {
            // The value is set to an empty string rather than deleted.
            Registry.SetValue("HKEY_CURRENT_USER\\Software\\TALDETO INC\\TaldeTo For PC\\exepath", "cfgpath", "");
        }

        private void AnnounceNewConfigCreated(string filename)
        {
            // The message names the full path where the file was written, then its file name
            // alone.
            FlatDialog.Announcement("The current configuration has been saved to " + filename +
                Environment.NewLine + "and the Configuration File Selection has been set to " + Path.GetFileName(filename), "");
        }

        private void AnnounceRestartNeeded()
        {
            FlatDialog.Announcement("Your changes to the Configuration File Selection process have been saved but will only take effect when you restart the software.", "");
        }

        #endregion save logic

        #region cancel & done

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Leaves without saving anything and moves to the same next form as Save.
            this.Global.ShowForm(SCD_FORM.GEST_CANCEL, nextFormName);
        }

        #endregion cancel & done

        /// <summary>
        /// Defaults to "FRMPOINTOFSALE" and is passed to ShowForm by both Save and Cancel; being
        /// public, it can be changed before those buttons are clicked.
        /// </summary>
        public string nextFormName = "FRMPOINTOFSALE";
    }
}
