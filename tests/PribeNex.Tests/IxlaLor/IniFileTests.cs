/*
 * Checks IniFile reading and writing on a temporary INI written fresh for each test and deleted in
 * Dispose. xUnit makes a new instance for each test, so each test gets its own file under a GUID
 * name.
 */
using System;
using System.IO;
using TalsaNex;
using Xunit;

namespace PribeNex.Tests.IxlaLorParts
{
    public class IniFileTests : IDisposable
    {
        private readonly string path = Path.Combine(Path.GetTempPath(), "inifile_" + Guid.NewGuid().ToString("N") + ".ini");

        public IniFileTests()
        {
            // The file has two sections and spaces around one equals sign. It has no Parity,
            // DataBits or USB entries.
            File.WriteAllText(path, "[Device]\r\nmake = VeriFone\r\n\r\n[Serial]\r\nPort=COM3\r\nBaudRate=9600\r\n");
        }

        public void Dispose()
        {
            File.Delete(path);
        }

        [Fact]
        public void ReadsValuesIntsAndBracketedSections()
        {
            var ini = new IniFile(path);
            // Section names work with or without brackets, key lookup ignores case, and the spaces
            // around "=" are dropped from the value.
            Assert.Equal("VeriFone", ini.GetProfileString("[Device]", "MAKE", ""));
            Assert.Equal("COM3", ini.GetProfileString("Serial", "Port", "COM9"));
            Assert.Equal(9600, ini.GetProfileInt("[Serial]", "BaudRate", 115200));
            // Missing keys and missing sections return the default passed in.
            Assert.Equal("None", ini.GetProfileString("[Serial]", "Parity", "None"));
            Assert.Equal(8, ini.GetProfileInt("[Serial]", "DataBits", 8));
            Assert.Equal("", ini.GetProfileString("[USB]", "VendorID", ""));
        }

        [Fact]
        public void WrittenValuesReadBack()
        {
            var ini = new IniFile(path);
            ini.WriteProfileString("Device", "make", "Ingenico");
            ini.WriteProfileString("Device", "ConnectionType", "USB");
            ini.WriteProfileString("USB", "VendorID", "0B00");
            Assert.Equal("Ingenico", ini.GetProfileString("[Device]", "make", ""));
            Assert.Equal("USB", ini.GetProfileString("[Device]", "ConnectionType", "Serial"));
            Assert.Equal("0B00", ini.GetProfileString("[USB]", "VendorID", ""));
            // Writing other keys and adding a new USB section leaves the existing BaudRate
            // readable.
            Assert.Equal(9600, ini.GetProfileInt("[Serial]", "BaudRate", 0));
        }
    }
}
