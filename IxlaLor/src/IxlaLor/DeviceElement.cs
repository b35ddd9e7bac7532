/*
 * Describes one configured device with string attributes for its name, folder, assembly and type,
 * plus a nested list of ini file entries; each value is read through the base configuration
 * indexer under its attribute name.
 */
using System.Configuration;

namespace IxlaLor
{
    internal class DeviceElement : ConfigurationElement
    {
        /// <summary>
        /// DeviceCollection uses this value as its lookup key.
        /// </summary>
        [ConfigurationProperty("name")]
        public string Name
        {
            get { return ((string)this["name"]); }
        }
        [ConfigurationProperty("folderName")]
        public string FolderName
        {
            get { return ((string)this["folderName"]); }
        }
        [ConfigurationProperty("assemblyName")]
        public string AssemblyName
        {
            get { return ((string)this["assemblyName"]); }
        }
        [ConfigurationProperty("typeName")]
        public string TypeName
        {
            get { return ((string)this["typeName"]); }
        }
        [ConfigurationProperty("iniFiles")]
        [ConfigurationCollection(typeof(IniFileCollection), AddItemName = "iniFile")]
        public IniFileCollection IniFiles
        {
            get { return ((IniFileCollection)this["iniFiles"]); }
        }
    }
}
