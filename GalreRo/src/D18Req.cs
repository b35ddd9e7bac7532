/*
 * Holds three strings whose constructor parameters all have defaults.
 */
namespace GalreRo
{
    public class D18Req
    {
        public string BelowFloorLimitTermCapabilities;
        public string AboveFloorLimitTermCapabilities;
        public string FloorLimit;

        /// <summary>
        /// Because every parameter is optional, this also serves as the parameterless constructor:
        /// new D18Req() takes the three listed defaults.
        /// </summary>
        public D18Req(string belowfloorlimittermcapabilities = "0008C8", string abovefloorlimittermcapabilities = "0028C8",
            string floorlimit = "0")
        {
            BelowFloorLimitTermCapabilities = belowfloorlimittermcapabilities;
            AboveFloorLimitTermCapabilities = abovefloorlimittermcapabilities;
            FloorLimit = floorlimit;
        }
    }
}
