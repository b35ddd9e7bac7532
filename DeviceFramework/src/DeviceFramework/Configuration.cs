/*
 * Collects the settings a device needs: the INI file, logging, default locale, debug flag, comm
 * settings, transaction settings and processor settings. Both constructors start from an empty
 * INI, so every lookup returns its default until ConfigureBeforeConnection loads the real file.
 * That method must run first: it replaces Ini and builds TransConfig, which the DeviceConfig
 * setter then passes to ProcessorConfig.
 */
using DeviceFramework.CommonTypes;
using DeviceFramework.Logging;
using NorlaZa;

namespace DeviceFramework
{
    public class Configuration
    {
        #region // PRIVATE FIELDS (DELEGATE METHODS)

        private DeviceConfig _deviceConfig;
        #endregion

        #region // PRIVATE PROPERTIES (DELEGATE METHODS)

        private ILogger Log { get; set; }
        private IDeviceFactory DeviceFactory { get; set; }
        #endregion

        #region // PUBLIC PROPERTIES

        public bool IsDebug { get; private set; }
        public IniConfig Ini { get; private set; }

        #region // PUBLIC PROPERTIES (COMM CONFIG)

        public CommConfig CommConfig { get; private set; }
        #endregion

        #region // PUBLIC PROPERTIES (TRANS CONFIG)

        public TransConfig TransConfig { get; private set; }
        #endregion

        #region // PUBLIC PROPERTIES (DEVICE CONFIG)

        public DeviceConfig DeviceConfig
        {
            get { return _deviceConfig; }
            // Setting the device also initializes the processor settings from the current Ini and
            // TransConfig, so if it is assigned before ConfigureBeforeConnection, TransConfig is
            // still null and Ini is still the empty one.
            set
            {
                _deviceConfig = value;
                ProcessorConfig.InitializeProcessorConfig(Ini, TransConfig, DeviceConfig.DeviceProcessorName);
            }
        }
        #endregion

        #region // PUBLIC PROPERTIES (PROCESSOR CONFIG)

        public ProcessorConfig ProcessorConfig { get; private set; }
        #endregion
        #endregion

        #region // CONSTRUCTORS

        /// <summary>
        /// Without a device factory, CreateIniConfig cannot locate an INI, so
        /// ConfigureBeforeConnection logs an error and carries on with the empty INI and all
        /// defaults.
        /// </summary>
        public Configuration(ILogger log)
        {
            Log = log;
            Ini = IniConfig.Empty;

            ProcessorConfig = new ProcessorConfig(log);
            CommConfig = new CommConfig();
        }

        public Configuration(IDeviceFactory deviceFactory, ILogger log)
        {
            DeviceFactory = deviceFactory;
            Log = log;
            Ini = IniConfig.Empty;

            ProcessorConfig = new ProcessorConfig(log);
            CommConfig = new CommConfig();
        }
        #endregion

        #region // PUBLIC METHODS

        /// <summary>
        /// The order matters: the INI is loaded first because the logger, locale, debug flag, comm
        /// settings and transaction settings are all read from it.
        /// </summary>
        public void ConfigureBeforeConnection(DeviceConnectRequest req)
        {
            Ini = CreateIniConfig(req);

            Log.Update(new LoggerConfig(Ini));
            UpdateDefaultLocale(Ini);

            IsDebug = GetIsDebug(Ini);

            CommConfig.Configure(Ini);
            TransConfig = new TransConfig(Ini, Log);
        }
        #endregion

        #region // PRIVATE METHODS

        /// <summary>
        /// Failures never throw; they are logged and return the empty INI so configuration
        /// continues on defaults.
        /// </summary>
        private IniConfig CreateIniConfig(DeviceConnectRequest req)
        {
            if (DeviceFactory == null)
            {
                Log.Write("Configuration.ConfigureBeforeConnection: Error. DeviceFactory is not instantiated.", LogLevel.Error);
                return IniConfig.Empty;
            }

            var asm = DeviceFactory.GetAssembly();
            var iniResponse = CommonTypes.Ini.Create(req.configfile, req.DLLclass, asm.GetName().Name, asm.Location, Log);

            if (iniResponse.IsFailure)
            {
                Log.Write("Configuration.ConfigureBeforeConnection: Error. " + iniResponse.Message, LogLevel.Error);
                return IniConfig.Empty;
            }

            Log.Write("Configuration.ConfigureBeforeConnection: Loaded INI: '" + iniResponse.Message + "'", LogLevel.Information);

            return iniResponse.Data;
        }

        private static void UpdateDefaultLocale(IniConfig ini)
        {
            var lang = ini.GetString("Device", "DefaultLanguage", "en");
            // Only a two-letter code that Locale recognises is applied; for example "fr" is used
            // if it exists, while "en-US" or an unknown code leaves the current DefaultLocale
            // unchanged.
            if (lang.Length == 2 && Locale.Exists(lang))
                Locale.DefaultLocale = lang;
        }

        private static bool GetIsDebug(IniConfig ini)
        {
            return ini.GetBoolean("Device", "IsDebug", false);
        }
        #endregion
    }
}
