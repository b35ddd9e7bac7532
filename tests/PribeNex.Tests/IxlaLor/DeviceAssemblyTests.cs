/*
 * InDomain builds a temporary folder holding the needed assemblies and a written config, creates
 * an AppDomain rooted there and makes a Probe inside it. It then runs the test's call against that
 * proxy, unloads the domain and deletes the folder. The config lists two devices: one with two INI
 * files, only one of which has a menu name, and one with no INI files at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxlaLor;
using Xunit;

namespace PribeNex.Tests.IxlaLorParts
{
    /// <summary>
    /// DeviceAssembly reads the config beside IxlaLor.dll once, in its static constructor. Each test
    /// runs it in its own AppDomain whose base folder holds copies of IxlaLor.dll and this assembly and a config
    /// written by the test, so the shipped config beside the test assembly stays untouched.
    /// </summary>
    public class DeviceAssemblyTests
    {
        /// <summary>
        /// Deriving from MarshalByRefObject makes CreateInstanceAndUnwrap hand back a proxy.
        /// DeviceAssembly's static state is therefore read inside the new domain, not in the
        /// test's.
        /// </summary>
        public class Probe : MarshalByRefObject
        {
            public List<string> Devices() => DeviceAssembly.DeviceNameList;

            public object[] Select(string name)
            {
                DeviceAssembly.SelectedDeviceName = name;
                // The results cross back as an object array. The lists and the dictionary are
                // serializable, so they arrive in the test's domain as copies.
                return new object[] { DeviceAssembly.SelectedDeviceName, DeviceAssembly.IniFileList, DeviceAssembly.IniFileListWithMenuNames };
            }
        }

        private const string Config = @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""deviceAssemblySection"" type=""IxlaLor.DeviceAssemblySection, IxlaLor"" />
  </configSections>
  <deviceAssemblySection>
    <devices>
      <device name=""VeriFone"" assemblyName=""GalreRo.dll"" typeName=""GalreRo.HALInterface"">
        <iniFiles>
          <iniFile fileName=""VeriFoneMX.ini"" menuName=""MX 915"" />
          <iniFile fileName=""VeriFoneVX.ini"" />
        </iniFiles>
      </device>
      <device name=""RalteRen"" folderName=""RalteRen"" assemblyName=""RalteRen.dll"" typeName=""RalteRen.RalteRenHal"" />
    </devices>
  </deviceAssemblySection>
</configuration>";

        private static T InDomain<T>(Func<Probe, T> call)
        {
            // Each call gets a fresh GUID-named folder, so no two runs share a config.
            string dir = Path.Combine(Path.GetTempPath(), "devasm_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The assemblies are copied from the folder IxlaLor.dll was loaded from, found through
            // its CodeBase URI.
            string here = Path.GetDirectoryName(new Uri(typeof(DeviceAssembly).Assembly.CodeBase).LocalPath);
            foreach (string dll in new[] { "IxlaLor.dll", "NorlaZa.dll", Path.GetFileName(new Uri(typeof(Probe).Assembly.CodeBase).LocalPath) })
                File.Copy(Path.Combine(here, dll), Path.Combine(dir, dll));
            File.WriteAllText(Path.Combine(dir, "TaldeToDeviceAssembly.config"), Config);
            // Setting ApplicationBase makes the new domain load its assemblies and find the config
            // in this folder.
            AppDomain domain = AppDomain.CreateDomain("devasm", null, new AppDomainSetup { ApplicationBase = dir });
            try
            {
                var probe = (Probe)domain.CreateInstanceAndUnwrap(typeof(Probe).Assembly.FullName, typeof(Probe).FullName);
                return call(probe);
            }
            finally
            {
                // The domain is unloaded before its folder is deleted, and both steps also run
                // when the call throws.
                AppDomain.Unload(domain);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ListsDevicesAndReadsTheSelectedOnesIniFiles()
        {
            object[] r = InDomain(p =>
            {
                Assert.Equal(new List<string> { "VeriFone", "RalteRen" }, p.Devices());
                return p.Select("VeriFone");
            });
            Assert.Equal("VeriFone", r[0]);
            Assert.Equal(new List<string> { "VeriFoneMX.ini", "VeriFoneVX.ini" }, r[1]);
            var menu = (Dictionary<string, string>)r[2];
            // A menuName maps to its file. An iniFile without a menu name is keyed by its own file
            // name.
            Assert.Equal("VeriFoneMX.ini", menu["MX 915"]);
            Assert.Equal("VeriFoneVX.ini", menu["VeriFoneVX.ini"]);
        }

        [Fact]
        public void UnknownDeviceThrowsArgumentException()
        {
            // The ArgumentException thrown inside the domain reaches Assert.Throws through the
            // proxy call.
            InDomain(p => Assert.Throws<ArgumentException>(() => p.Select("Nonesuch")));
        }
    }
}
