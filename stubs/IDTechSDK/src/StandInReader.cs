// Stand-in for an IDTech Augusta reader on USB: a plain reader that keeps its settings by function
// ID, answers 52 (read setting) and 53 (write setting) with what it holds, and NAKs anything else.
using System.Collections.Generic;

namespace IDTechSDK
{
    public class StandInReader
    {
        public const byte ACK = 0x06, NAK = 0x15;
        public readonly IDT_DEVICE_Types type;
        private readonly Dictionary<byte, byte[]> settings = new Dictionary<byte, byte[]>();

        public StandInReader(IDT_DEVICE_Types type)
        {
            this.type = type;
        }

        /// <summary>
        /// 52 fid: replies fid, length, value (NAK when the setting was never written).
        /// 53 fid len value [fid len value ...]: stores each value and replies ACK; a malformed
        /// group stores nothing and replies NAK.
        /// </summary>
        public byte[] answer(byte[] cmd)
        {
            lock (settings)
            {
                if (cmd.Length == 2 && cmd[0] == 0x52)
                {
                    byte[] value;
                    if (!settings.TryGetValue(cmd[1], out value))
                        return new[] { NAK };
                    var reply = new byte[value.Length + 2];
                    reply[0] = cmd[1];
                    reply[1] = (byte)value.Length;
                    value.CopyTo(reply, 2);
                    return reply;
                }
                if (cmd.Length > 1 && cmd[0] == 0x53)
                {
                    var written = new Dictionary<byte, byte[]>();
                    for (int i = 1; i < cmd.Length; i += 2 + cmd[i + 1])
                    {
                        if (i + 1 >= cmd.Length || i + 2 + cmd[i + 1] > cmd.Length)
                            return new[] { NAK };
                        var value = new byte[cmd[i + 1]];
                        System.Array.Copy(cmd, i + 2, value, 0, value.Length);
                        written[cmd[i]] = value;
                    }
                    foreach (var setting in written)
                        settings[setting.Key] = setting.Value;
                    return new[] { ACK };
                }
                return new[] { NAK };
            }
        }
    }
}
