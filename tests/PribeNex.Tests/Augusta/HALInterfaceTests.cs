using System;
using Augusta;
using IDTechSDK;
using NorlaZa;
using Xunit;

namespace PribeNex.Tests.Augusta
{
    // frmSetupReaders' speed row: write "5312013"+n with SendCommand2, read back with "5212" and take
    // the digit at index 5 of the reply.
    public class HALInterfaceTests
    {
        [Fact]
        public void SetEachSpeedAndReadItBack()
        {
            IDT_Device.reader = new StandInReader(IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S);
            for (int speed = 1; speed <= 5; speed++)
            {
                var hal = new HALInterface();
                Assert.Contains("SUCCESS", hal.DeviceConnect(new DeviceConnectRequest(), null).response.ToUpper());
                Assert.Equal(0, hal.SendCommand2("5312013" + speed));
                string reply = hal.SendCommandPassthrough("5212");
                hal.DeviceDisconnect();

                Assert.Equal("12013", reply.Substring(0, 5));
                Assert.Equal(speed, Convert.ToInt32("0" + reply.Substring(5, 1)));
            }
        }

        // What the form turns into "Cannot connect to Augusta", "Cannot set Augusta Speed" and -1.
        [Fact]
        public void ReaderThatDoesNotAnswerFails()
        {
            var saved = IDT_Device.reader;
            try
            {
                IDT_Device.reader = null;
                Assert.DoesNotContain("SUCCESS", new HALInterface().DeviceConnect(new DeviceConnectRequest(), null).response.ToUpper());

                // Connected, then the reader stops answering.
                IDT_Device.reader = new StandInReader(IDT_DEVICE_Types.IDT_DEVICE_AUGUSTA_S);
                var hal = new HALInterface();
                hal.DeviceConnect(new DeviceConnectRequest(), null);
                IDT_Device.reader = null;
                Assert.NotEqual(0, hal.SendCommand2("53120133"));
                Assert.Equal("", hal.SendCommandPassthrough("5212"));
            }
            finally
            {
                IDT_Device.reader = saved;
            }
        }
    }
}
