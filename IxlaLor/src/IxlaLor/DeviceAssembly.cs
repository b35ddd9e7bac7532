/*
 * Loads a device driver assembly chosen by name from a mapped configuration file and hands out
 * instances of its device type. The static constructor opens the file once and fills
 * DeviceNameList. Setting SelectedDeviceName then picks a device element and builds its ini-file
 * lists. The first read of Instance loads the assembly and creates the configured type. A device
 * can be reselected freely until the assembly is loaded; after that, only the same name is
 * accepted.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NorlaZa;

namespace IxlaLor
{
    public static class DeviceAssembly
    {
        private const string DEFAULT_DEVICE_ASSEMBLY_FILE_NAME = "TaldeToDeviceAssembly.config";

        /// <summary>
        /// Only the setter maps null to the default name; ConfigLocation is computed once, in the
        /// static constructor, from the value held then.
        /// </summary>
        private static string _deviceAssemblyFileName;

        private static DeviceAssemblySection DeviceAssemblySection { get; set; }

        private static DeviceElement DeviceElement { get; set; }

        private static Assembly Assembly { get; set; }

        public static string DeviceAssemblyFileName
        {
            get { return _deviceAssemblyFileName; }
            set { _deviceAssemblyFileName = value ?? DEFAULT_DEVICE_ASSEMBLY_FILE_NAME; }
        }

        public static List<string> DeviceNameList { get; private set; }

        public static string SelectedDeviceName
        {
            get { return DeviceElement == null ? null : DeviceElement.Name; }
            // Until Instance has loaded the assembly, each set reloads the device data, so the
            // last name set wins; afterwards, assigning the loaded name is a no-op and any other
            // name throws.
            set
            {
                if (Assembly == null)
                {
                    LoadDeviceAssemblyData(value);
                    return;
                }

                if (DeviceElement.Name.Equals(value))
                {
                    return;
                }

                throw new InvalidOperationException(string.Format(
                        "Assembly {0} was already loaded.", Assembly.FullName));
            }
        }

        public static List<string> IniFileList { get; private set; }

        public static Dictionary<string, string> IniFileListWithMenuNames { get; private set; }

        /// <summary>
        /// Each read creates a new object from the configured type name, while the assembly is
        /// loaded and cached on the first read. SelectedDeviceName must be set beforehand, because
        /// both the load and the type name come from DeviceElement.
        /// </summary>
        public static ITaldeToDevice Instance
        {
            get
            {
                if (Assembly == null)
                {
                    Assembly = GetAssembly();
                }

                return (ITaldeToDevice)Assembly.CreateInstance(DeviceElement.TypeName);
            }
        }

        private static string ConfigLocation { get; set; }

        private static Configuration DeviceConfig { get; set; }

        static DeviceAssembly()
        {
            _deviceAssemblyFileName = DEFAULT_DEVICE_ASSEMBLY_FILE_NAME;
            // A name containing ':' or '/' is used as a full path; otherwise it is combined with
            // the application directory, e.g. <app dir>\TaldeToDeviceAssembly.config.
            ConfigLocation = DeviceAssemblyFileName.Contains(':') || DeviceAssemblyFileName.Contains('/')
                ? DeviceAssemblyFileName
                : GetConfigLocation();
            var fileMap = new ExeConfigurationFileMap
            {
                ExeConfigFilename = ConfigLocation
            };

            DeviceConfig = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);
            DeviceAssemblySection = DeviceConfig.GetSection("deviceAssemblySection") as DeviceAssemblySection;
            // An exception thrown here reaches callers as a TypeInitializationException on the
            // first use of the class.
            if (DeviceAssemblySection == null)
            {
                throw new ApplicationException(string.Format(
                        "Invalid configuration file '{0}', the section 'deviceAssemblySection' is missing",
                        ConfigLocation));
            }

            DeviceNameList = DeviceAssemblySection.Devices.Cast<DeviceElement>().Select(deviceElement => deviceElement.Name).ToList();
        }

        private static string GetConfigLocation()
        {
            // Under an IIS worker process the directory is the bin folder under the app domain's
            // .appPath; otherwise it is the executing assembly's folder.
            var appPath = Process.GetCurrentProcess().ProcessName.StartsWith("w3wp", StringComparison.OrdinalIgnoreCase)
                ? GetBinDirectory()
                : Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
            if (appPath == null)
            {
                throw new ApplicationException(string.Format("Unable to locate the device configuration file '{0}'",
                    DeviceAssemblyFileName));
            }

            return Path.Combine(appPath, DeviceAssemblyFileName);
        }

        private static void LoadDeviceAssemblyData(string deviceName)
        {
            DeviceElement = DeviceAssemblySection.Devices[deviceName];
            if (DeviceElement == null)
            {
                throw new ArgumentException(string.Format("Device {0} not found in configuration file: {1}",
                    deviceName, ConfigLocation));
            }

            // Both collections are replaced on every load, so a reselection keeps no entries from
            // the previous device.
            IniFileList = new List<string>(DeviceElement.IniFiles.Count);
            IniFileListWithMenuNames = new Dictionary<string, string>(DeviceElement.IniFiles.Count);

            foreach (IniFileElement fileElement in DeviceElement.IniFiles)
            {
                IniFileList.Add(fileElement.FileName);
                
                //compile menu list
                var menuName = fileElement.MenuName;
                var fileName = fileElement.FileName;
                // A blank menu name falls back to the file name, and a repeated menu name keeps
                // its first file: entries (a.ini, no menu), (b.ini, Main), (c.ini, Main) give
                // IniFileList [a.ini, b.ini, c.ini] but the menu map {a.ini: a.ini, Main: b.ini}.
                if (string.IsNullOrWhiteSpace(menuName))
                {
                    menuName = fileName;
                }
                if (!IniFileListWithMenuNames.ContainsKey(menuName))
                {
                    IniFileListWithMenuNames.Add(menuName, fileName);
                }
            }
        }

        private static Assembly GetAssembly()
        {
            var appPath = Process.GetCurrentProcess().ProcessName.StartsWith("w3wp", StringComparison.OrdinalIgnoreCase)
                ? GetBinDirectory()
                : Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));

            // A non-empty FolderName is joined to the assembly name with a backslash, e.g. Drivers
            // and X.dll give <app dir>\Drivers\X.dll.
            return Assembly.LoadFrom(Path.Combine(appPath,
                (!string.IsNullOrEmpty(DeviceElement.FolderName))
                    ? DeviceElement.FolderName + "\\" + DeviceElement.AssemblyName
                    : DeviceElement.AssemblyName));
        }

        private static string GetBinDirectory()
        {
            // This is null when the domain carries no .appPath value, which GetConfigLocation
            // turns into an ApplicationException.
            var strPath =
                Thread.GetDomain().GetData(".appPath") as string;
            if (strPath == null)
            {
                return null;
            }

            return Path.Combine(strPath, "bin") + Path.DirectorySeparatorChar;
        }
    }

    class DeviceAssemblySection : ConfigurationSection
    {
        [ConfigurationProperty("devices")]
        [ConfigurationCollection(typeof(DeviceCollection), AddItemName = "device")]
        public DeviceCollection Devices
        {
            get { return (DeviceCollection) this["devices"]; }
        }
    }

    class IniFileCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new IniFileElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((IniFileElement) element).FileName;
        }
    }

    class IniFileElement : ConfigurationElement
    {
        [ConfigurationProperty("fileName")]
        public string FileName
        {
            get { return (string) this["fileName"]; }
        }

        [ConfigurationProperty("menuName")]
        public string MenuName
        {
            get { return (string)this["menuName"]; }
        }
    }

}
