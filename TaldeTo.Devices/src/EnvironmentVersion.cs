/*
 * Plain data holder pairing a version string with a file version string.
 */
namespace TaldeTo.Devices
{
    public class EnvironmentVersion
    {
        public string Version;
        public string FileVersion;
    }
}
