/*
 * Keeps connection settings: the reconnect behaviour and time sync read from the "Device" INI
 * section, plus transaction and stats URLs and proxy settings pushed in separately. Configure and
 * UpdateUrls are independent, so the URLs stay null until UpdateUrls is called.
 */
using DeviceFramework.CommonTypes;
using System;
using System.Net;

namespace DeviceFramework
{
    public class CommConfig
    {
        public string TransUrl { get; private set; }
        public string StatsUrl { get; private set; }
        public ProxySettings Proxy { get; private set; }

        #region // PUBLIC PROPERTIES (OTHER SETTINGS)

        public bool IsAutomaticReconnect { get; private set; }
        public bool SyncTimeOnConnect { get; set; }
        public int ReconnectDelay { get; set; }
        #endregion

        public void Configure(IniConfig ini)
        {
            // The short-circuit means a null INI yields true without touching it; with an INI, a
            // missing key also yields true.
            IsAutomaticReconnect = ini == null || ini.GetBoolean("Device", "AutomaticReconnect", true);

            SyncTimeOnConnect = ini == null || ini.GetBoolean("Device", "SyncTimeOnConnect", true);
            // 300 is used both when the INI is null and when the key is absent, matching the null
            // handling of the two flags above.
            ReconnectDelay = ini != null ? ini.GetInt("Device", "ReconnectDelay", 300) : 300;
        }

        public void UpdateUrls(string transUrl, string statsUrl, ProxySettings proxy)
        {
            TransUrl = transUrl;
            StatsUrl = statsUrl;
            Proxy = proxy;
        }

        public class ProxySettings
        {
            public Boolean UseDefaultProxy { get; set; }
            public IWebProxy Proxy { get; set; }
        }
    }
}
