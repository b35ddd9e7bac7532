using System.IO;
using PribeNex;
using Xunit;

namespace PribeNex.Tests.LorviRo
{
    /// <summary>
    /// The program selecting this driver in its pin pad settings and opening it the way the
    /// point-of-sale screen does before a card sale.
    /// </summary>
    [Collection("Ingenico terminal")]
    public class LorviRoProgramTests
    {
        [Fact]
        public void ProgramOpensTheIngenicoRbaPinPadFromItsSettings()
        {
            string config = Path.Combine(Path.GetTempPath(), "PribeNexLorviRo.cfg");
            File.WriteAllText(config, "<Settings><General><Log>N</Log></General><PinPad><PinPadConnection>Serial</PinPadConnection>"
                + "<PinPadDevice>Ingenico RBA</PinPadDevice><PinPadType>Ingenico RBA</PinPadType><EmvDeviceINIFilename>IngenicoRBA.ini</EmvDeviceINIFilename>"
                + "<EmvDeviceComPort>COM9</EmvDeviceComPort></PinPad></Settings>");
            cGlobal global = Program.Start(config);
            try
            {
                Assert.True(global.connect_to_emv_device(quiet: true));
                Assert.Equal("INGENICO", global.DeviceMake);
                Assert.Equal("iSC250", global.DeviceModel);
            }
            finally
            {
                global.hardware?.Disconnect();
                global.MainForm?.Dispose();
                File.Delete(config);
            }
        }
    }
}
