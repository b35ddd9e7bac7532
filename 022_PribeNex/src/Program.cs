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
            global.MainForm.Shown += (s, e) => global.ShowForm(0, global.FirstForm);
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
        /// device, the swipe watcher and file processing. The first screen is not yet shown.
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

            StartFileProcessing(global);
            cPinpadRebooter.RebootPinpadIfNeeded(PinpadRebootType.scheduled, global);
            return global;
        }

        /// <summary>
        /// File processing runs when an XMLLogon file lies beside the exe and asks for scanning:
        /// each request file dropped in its scan folder is loaded into the point-of-sale screen.
        /// </summary>
        public static void StartFileProcessing(cGlobal global)
        {
            string logonfile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XMLLogon.xml");
            if (!File.Exists(logonfile)) return;
            global.xmllogon.ReadAttemptMax = cConfiguration.XmlLogonReadAttemptMax;
            global.xmllogon.ReadAttemptDelayInSeconds = cConfiguration.XmlLogonReadAttemptDelayInSeconds;
            global.xmllogon.Load(logonfile, false);
            if (!global.xmllogon.Exists || !cUtilities.safe_str_to_bool(global.xmllogon.autoscan, true)) return;
            FileProcessing.ScanFolderPath(global.xmllogon);
            global.filewatcher = new cTaldeToFileWatcher(logonfile, global.xmllogon, cConfiguration.TaldeTo_Gateway_Username, global.Current_Client_Id,
                cConfiguration.FileProcessingProtectAgainstSimultaneousFileDrop,
                (filename, logon, request) => OnFileRequest(global, filename, request), null,
                cConfiguration.RequestReadAttemptMax, cConfiguration.RequestReadAttemptDelayInSeconds,
                cConfiguration.RequestHundredthSecondsReadAttemptMax, cConfiguration.RequestHundredthSecondsReadAttemptDelay,
                cConfiguration.MaximumRequestsInQueueSimultaneously, cConfiguration.CreateAnswerFiles,
                (msg, clear) => cUtilities.Log(msg, clear), cConfiguration.DeleteXMLLogonAfterLoad,
                msg => global.MainForm.BeginInvoke(new Action(() => FlatDialog.Announcement(msg, "File Processing", 0, 0, 0))));
        }

        /// <summary>A request file from the watcher: it becomes the point-of-sale screen's transaction.</summary>
        private static void OnFileRequest(cGlobal global, string filename, cXMLRequest request)
        {
            global.MainForm.BeginInvoke(new Action(() =>
            {
                global.XMLRequest = request;
                global.XMLRequest_Filename = filename;
                global.XMLRequest_Pending = true;
                global.XMLAnswer = null;
                global.MainForm.formsize_manager.Normalize();
                global.ShowForm(0, "frmPointOfSale");
            }));
        }
    }
}
