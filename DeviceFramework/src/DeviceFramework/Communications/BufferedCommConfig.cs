/*
 * Holds read-timeout, silence-to-flush and buffer-size settings, set directly or read from a named
 * INI section where the caller supplies both timeout defaults.
 */
using DeviceFramework.CommonTypes;

namespace DeviceFramework.Communications
{
  public class BufferedCommConfig
  {
    public int DataReadTimeout { get; set; }
    public int SilenceIntervalToFlush { get; set; }
    public int BufferSize { get; set; }

    public BufferedCommConfig() { }
    public BufferedCommConfig(IniConfig ini, string section, int defaultDataReadTimeout, int defaultSilenceIntervalToFlush)
    {
      DataReadTimeout = ini.GetInt(section, "DataReadTimeout", defaultDataReadTimeout);
      SilenceIntervalToFlush = ini.GetInt(section, "SilenceIntervalToFlush", defaultSilenceIntervalToFlush);
      // Buffer size has a fixed default of 8 * 1024 = 8192 when the section lacks it.
      BufferSize = ini.GetInt(section, "BufferSize", 8 * 1024);
    }
  }
}
