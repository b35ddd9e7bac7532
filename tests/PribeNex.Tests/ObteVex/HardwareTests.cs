/*
 * Calls the hardware object's Connect and GetDeviceCapabilities directly, with INI files written
 * to the temp folder. Connect reports bad input as an error reply rather than an exception. The
 * refusals come back with code "2", a description, and the device make worked out from the
 * request. Capabilities come from the INI of that object's last Connect, even when the connect
 * failed.
 */
using System;
using System.IO;
using NorlaZa;
using ObteVex;
using Xunit;

namespace PribeNex.Tests.ObteVexParts
{
    public class HardwareTests
    {
        // Reads the INI through TalsaNex.IniFile, so it needs the kernel32 private-profile stand-in.
        [Fact]
        public void ConnectRefusesAConfigWhoseIniNamesNoMake()
        {
            // A GUID in the name keeps runs from sharing a file, and the finally block deletes it.
            string ini = Path.Combine(Path.GetTempPath(), "obtevex-" + Guid.NewGuid().ToString("N") + ".ini");
            // The Device section has no make key, so Connect must refuse it by name.
            File.WriteAllText(ini, "[Device]\r\nConnectionType=Serial\r\nPort=COM1\r\n");
            try
            {
                var reply = new Hardware().Connect(new DeviceConnectRequest { DLLclass = "VeriFone", configfile = ini });

                Assert.Equal("Error", reply.response);
                Assert.Equal("2", reply.responsecode);
                Assert.Equal("No device make found in INI file " + ini, reply.description);
            }
            finally { File.Delete(ini); }
        }

        [Fact]
        public void CapabilitiesComeFromTheIniOfTheLastConnect()
        {
            string ini = Path.Combine(Path.GetTempPath(), "obtevex-" + Guid.NewGuid().ToString("N") + ".ini");
            // Make and entry types are present but the connection type is None, so Connect fails.
            // The INI is still read for capabilities.
            File.WriteAllText(ini, "[Device]\r\nmake=VeriFone\r\nConnectionType=None\r\n[EntryTypes]\r\nKeyed=Enabled\r\n");
            try
            {
                var hardware = new Hardware();
                Assert.Equal("Error", hardware.Connect(new DeviceConnectRequest { DLLclass = "VeriFone", configfile = ini }).response);
                DeviceCapabilitiesReply reply = hardware.GetDeviceCapabilities();
                new Hardware().GetDeviceCapabilities(); // another device's reply, from no INI, does not change this one
                Assert.Equal(OptionState.Enabled, reply.capabilities.entrytypes.keyed);
            }
            finally { File.Delete(ini); }
        }

        [Fact]
        public void ConnectRefusesAVpnIdWithoutUserNameBeforeLoadingAnyDriver()
        {
            // Without a configfile the make is the DLL class's first word.
            var vpn = new Hardware().Connect(new DeviceConnectRequest { DLLclass = "VeriFone MX915", vpn_id = "17" });
            Assert.Equal("Error", vpn.response);
            Assert.Equal("VPN UserName must be specified", vpn.description);
            Assert.Equal("VeriFone", vpn.deviceMake);
        }
    }
}
