/*
 * Loads a list of published versions from an XML update manifest, either from a string or by
 * downloading it. It then compares those versions with the running entry assembly's version to
 * report whether an update is not needed, available or required. It can also start an updater
 * executable placed beside the application. Each cVersion holds one manifest entry's fields as raw
 * strings.
 */
using System;
using System.Collections.Generic;

namespace PribeNex
{
    public class cUpdatesXML
    {
        public String updatefile_version;
        public String update_xml_format_version;
        public List<cVersion> versions;

        /// <summary>
        /// Versions is created before Clear runs, because Clear calls versions.Clear().
        /// </summary>
        public cUpdatesXML(String xml = "")
        {
            this.versions = new List<cVersion>();
            this.Clear();
            if (!String.IsNullOrWhiteSpace(xml))
            {
                this.FromXML(xml);
            }
        }

        public void Clear()
        {
            this.updatefile_version = "";
			this.update_xml_format_version = "";
            this.versions.Clear();
        }

		/// <summary>
		/// Entries are appended to versions without clearing them first. Loading twice into the
		/// same object keeps the earlier entries as well.
		/// </summary>
		public void FromXML(String xml)
        {
            this.updatefile_version = cUtilities.XMLExtract(xml, "updatefile_version", "");
            this.update_xml_format_version = cUtilities.XMLExtract(xml, "update_xml_format_version", "");
			String InnerXml = cUtilities.XMLExtract(xml, "versions", "");
			foreach (String inner_xml in cUtilities.XMLMulti(xml, "version"))
            {
                this.versions.Add(new cVersion(inner_xml));
            }
        }

        /// <summary>
        /// Allows TLS 1.0, 1.1 and 1.2 on the process-wide ServicePointManager, which also affects
        /// other connections made later. An empty download string counts as failure and leaves the
        /// state unchanged.
        /// </summary>
        public Boolean LoadXMLFromWeb(System.Net.IWebProxy proxy = null)
        {
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            String downloaded = cUtilities.HttpDownloadString(cConfiguration.TaldeTo_Stats_URL + "/downloads/PribeNex/PribeNex_updates_v2.xml", 30, proxy);
            if (downloaded != "")
            {
                this.FromXML(downloaded);
                return true;
            }
            return false;
        }

        public enum VersionUpdateStatus { NotNeeded = 0, Available = 1, Required = 2 };
        /// <summary>
        /// Walks the versions in manifest order, looking only at entries newer than the running
        /// version. The first newer entry that is not required returns Available at once. A newer
        /// required entry sets Required, and later entries can no longer change it. For example,
        /// with running 2.0, the list [2.1 optional, 2.2 required] gives Available, while [2.2
        /// required, 2.1 optional] gives Required. Entries whose version string cannot be parsed
        /// are skipped silently.
        /// </summary>
        public VersionUpdateStatus CheckForUpdates()
        {
            System.Version CurrentVersionNumber = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            var Status = VersionUpdateStatus.NotNeeded;
            foreach (cVersion v in this.versions)
            {
                try
                {
                    var Comp = System.Version.Parse(v.version_number).CompareTo(CurrentVersionNumber);
                    if ((Comp > 0) && (Status != VersionUpdateStatus.Required))
                    {
                        if (cUtilities.safe_str_to_bool(v.required, false))
                        {
                            Status = VersionUpdateStatus.Required;
                        }
                        else
                        {
                            Status = VersionUpdateStatus.Available;
                            break;
                        }
                    }
                }
                catch { }
            }
            return Status;
        }

        /// <summary>
        /// Looks for PribeNexUpdater.EXE in the entry assembly's directory. If the file is missing,
        /// the method does nothing. It does not wait for the started process.
        /// </summary>
        public void LaunchPribeNexUpdater(String args)
        {
            String myLocation = System.Reflection.Assembly.GetEntryAssembly().Location;
            String directory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(myLocation));
            String updater = System.IO.Path.Combine(directory, "PribeNexUpdater.EXE");
            if (System.IO.File.Exists(updater))
            {
                var info = new System.Diagnostics.ProcessStartInfo(updater)
                {
                    Arguments = args
                };
                System.Diagnostics.Process.Start(info);
            }
        }
    }

    /// <summary>
    /// One manifest entry. Every field is kept as text, and Clear resets them to "" so none are
    /// null.
    /// </summary>
    public class cVersion
    {
        public String version_number;
        public String required;
        public String release_date;
        public String file_format;
        public String relative_url;
        public String prerequisite_version;

        public cVersion(String xml = "")
        {
            this.Clear();
            if (!String.IsNullOrWhiteSpace(xml))
            {
                this.FromXML(xml);
            }
        }

        public void Clear()
        {
            this.version_number = "";
            this.required = "";
            this.release_date = "";
            this.file_format = "";
            this.relative_url = "";
            this.prerequisite_version = "";
        }

        public void FromXML(String xml)
        {
            this.version_number = cUtilities.XMLExtract(xml, "version_number", "");
            this.required = cUtilities.XMLExtract(xml, "required", "");
            this.release_date = cUtilities.XMLExtract(xml, "release_date", "");
            this.file_format = cUtilities.XMLExtract(xml, "file_format", "");
            this.relative_url = cUtilities.XMLExtract(xml, "relative_url", "");
            this.prerequisite_version = cUtilities.XMLExtract(xml, "prerequisite_version", "");
        }

        public override string ToString()
        {
            return this.version_number + "|" + this.release_date + "|" + this.required;
        }
    }
}
