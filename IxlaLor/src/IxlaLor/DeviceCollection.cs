/*
 * Holds device entries read from .NET configuration, keyed by each entry's name, so callers can
 * fetch one device by that name.
 */
using System;
using System.Configuration;


namespace IxlaLor
{
    internal class DeviceCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new DeviceElement();
        }
        protected override Object GetElementKey(ConfigurationElement element)
        {
            return ((DeviceElement)element).Name;
        }
        /// <summary>
        /// Returns null when no entry has the given name.
        /// </summary>
        public DeviceElement this[string name]
        {
            get { return (DeviceElement)BaseGet(name); }
        }
    }
}
