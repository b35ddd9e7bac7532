using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;

namespace PribeNex
{
    public static class Program
    {
        /// <summary>The registry value frmSelectConfigFile writes for a settings file chosen by the user.</summary>
        public const string ConfigFileRegistryKey = "HKEY_CURRENT_USER\\Software\\TALDETO INC\\TaldeTo For PC\\exepath";

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            cGlobal global = Start();
            StartFileProcessing(global);
            global.MainForm.Shown += (s, e) => global.ShowForm(0, global.FirstForm);
            // A scheduled pinpad reboot is due within five minutes of its time: it is looked for each minute.
            var rebootTimer = new Timer { Interval = 60000 };
            rebootTimer.Tick += (s, e) => { rebootTimer.Stop(); cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.scheduled, global); rebootTimer.Start(); };
            rebootTimer.Start();
            Application.Run(global.MainForm);
        }

        /// <summary>
        /// The settings file: the one named in the registry (a bare name lies beside the exe), else
        /// TaldeTo.cfg beside the exe.
        /// </summary>
        public static string ConfigFilename()
        {
            string exedir = AppDomain.CurrentDomain.BaseDirectory;
            string named = null;
            try { named = Registry.GetValue(ConfigFileRegistryKey, "cfgpath", null) as string; }
            catch (Exception) { }
            if (string.IsNullOrWhiteSpace(named)) return Path.Combine(exedir, "TaldeTo.cfg");
            return Path.IsPathRooted(named) ? named : Path.Combine(exedir, named);
        }

        /// <summary>
        /// Loads the settings, builds the shared state and the host window, and starts the
        /// device and the swipe watcher. The first screen is not yet shown; Main then starts
        /// file processing.
        /// </summary>
        public static cGlobal Start(string configfilename = null)
        {
            cUtilities.CurrentConfigFilename = configfilename ?? ConfigFilename();
            cUtilities.ConfigurationXML = cConfiguration.ToXML;
            cUtilities.CodeItemFactory = (code, name) => new cComboboxItem2(code, name);
            cConfiguration.FromXML(File.Exists(cUtilities.CurrentConfigFilename) ? File.ReadAllText(cUtilities.CurrentConfigFilename) : "");
            cUtilities.LogEnabled = cConfiguration.log;
            cUtilities.Log("Starting with settings file " + cUtilities.CurrentConfigFilename);

            cGlobal global = new cGlobal();
            new frmMain(global);
            new cCustomize(global);

            global.hardware = new ObteVex.Hardware();
            global.hardware.DeviceInitialize(cConfiguration.TaldeTo_Stats_URL, cConfiguration.TaldeTo_Trans_URL, msg => cUtilities.HardwareLog(msg), cConfiguration.proxy_preconfig, global.GetProxy());
            global.capture = new cCapture(global);
            global.xmllogon = new cXMLLogon((msg, clear) => cUtilities.Log(msg, clear));
            global.Current_Trx = new cCurrentTrx();
            global.taldeTo = new TaldeTo.TaldeTo();
            global.taldeTo.transURL = cConfiguration.TaldeTo_Trans_URL;
            global.taldeTo.statsURL = cConfiguration.TaldeTo_Stats_URL;
            global.taldeTo.debug = cConfiguration.TaldeTo_Debug;

            cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.scheduled, global);
            return global;
        }

        /// <summary>
        /// File processing runs when an XMLLogon file (XMLLogon.xml beside the exe unless given)
        /// asks for scanning: each request file dropped in its scan folder is loaded into the
        /// point-of-sale screen; requests already waiting there are taken at once.
        /// </summary>
        public static void StartFileProcessing(cGlobal global, string logonfile = null)
        {
            logonfile = logonfile ?? FileProcessing.XMLLogonFilename("", (msg, clear) => cUtilities.Log(msg, clear));
            if (!File.Exists(logonfile)) return;
            global.xmllogon.ReadAttemptMax = cConfiguration.XmlLogonReadAttemptMax;
            global.xmllogon.ReadAttemptDelayInSeconds = cConfiguration.XmlLogonReadAttemptDelayInSeconds;
            global.xmllogon.Load(logonfile, cConfiguration.DeleteXMLLogonAfterLoad);
            if (!global.xmllogon.Exists || !cUtilities.safe_str_to_bool(global.xmllogon.autoscan, true)) return;
            FileProcessing.ScanFolderPath(global.xmllogon);
            global.filewatcher = new cTaldeToFileWatcher(logonfile, global.xmllogon, global.xmllogon.username, global.xmllogon.clientid,
                cConfiguration.FileProcessingProtectAgainstSimultaneousFileDrop,
                (filename, logon, request) => OnFileRequest(global, filename, request), () => cUtilities.Log("File processing request queued"),
                cConfiguration.RequestReadAttemptMax, cConfiguration.RequestReadAttemptDelayInSeconds,
                cConfiguration.RequestHundredthSecondsReadAttemptMax, cConfiguration.RequestHundredthSecondsReadAttemptDelay,
                cConfiguration.MaximumRequestsInQueueSimultaneously, cConfiguration.CreateAnswerFiles,
                (msg, clear) => cUtilities.Log(msg, clear), cConfiguration.DeleteXMLLogonAfterLoad,
                msg => global.MainForm.BeginInvoke(new Action(() => FlatDialog.Announcement(msg, "File Processing", 0, 0, 0))));
            global.filewatcher.Forced_File_Detection();
        }

        /// <summary>
        /// A request file from the watcher: it becomes the point-of-sale screen's transaction, at
        /// once when a user is logged in, else when the login lands on that screen.
        /// </summary>
        private static void OnFileRequest(cGlobal global, string filename, cXMLRequest request)
        {
            global.MainForm.BeginInvoke(new Action(() =>
            {
                global.XMLRequest = request;
                global.XMLRequest_Filename = filename;
                global.XMLRequest_Pending = true;
                global.XMLAnswer = null;
                global.MainForm.formsize_manager.Normalize();
                if (global.Sites.Count > 0) global.ShowForm(0, "frmPointOfSale");
            }));
        }
    }
}
