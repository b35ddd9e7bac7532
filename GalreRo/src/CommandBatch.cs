/*
 * Bundles several form commands into one XBATCH message and splits the batched reply back onto
 * each command. GetInstance joins the commands' text with record separators (0x1E), and the base
 * constructor puts XBATCH and one field separator in front. When a reply arrives, the Response
 * setter cuts it at record separators, hands the parts to the commands in list order, then gathers
 * their return values into a string array.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GalreRo
{
    public class CommandBatch : FormCommandBase
    {
        private static readonly string RS_AS_STRING = "" + '\u001E';
        private List<FormCommandBase> _lstCommand;
        public new byte[] Response
        {
            set
            {
                if (value == null) throw new ArgumentNullException("Response byte array is null.", innerException: null);
                if (value.Length < _cmdName.Length + 2)
                    throw new ArgumentException("Response byte array is to short.");
                var responses = Encoding.UTF8.GetString(value, _cmdName.Length + 1, value.Length - _cmdName.Length - 1 - 2)
                    .Split(new char[] { '\u001E' }, StringSplitOptions.None);
                int i = -1;
                foreach (var cmd in _lstCommand)
                {
                    // Each part gets two extra zero bytes because the base setter drops the last
                    // two bytes. Each part must still begin with its command name and one more
                    // byte. If there are fewer parts than commands, responses[++i] throws.
                    byte[] data = new byte[Encoding.UTF8.GetByteCount(responses[++i]) + 2];
                    Encoding.UTF8.GetBytes(responses[i], 0, responses[i].Length, data, 0);
                    // cmd is typed FormCommandBase, so the base setter runs even when the
                    // command's own class hides Response with new.
                    cmd.Response = data;
                }
                i = -1;
                foreach (var cmd in _lstCommand)
                {
                    // This reuses the split array, so each entry becomes "TypeName\t: value".
                    // Parts beyond the command count keep their raw text.
                    responses[++i] = cmd.GetType().Name + "\t: " + cmd.ReturnValue;
                }
                ReturnValue = responses;
                ResponseAsHexString = Encoding.UTF8.GetString(value, 0, _cmdName.Length) + Helper.ToHexString(value, _cmdName.Length, value.Length - 2);
            }
        }
        public new string[] ReturnValue { get; protected set; }

        private CommandBatch(List<FormCommandBase> lstCommand, string strCommand) : base("XBATCH", strCommand)
        {
            _lstCommand = lstCommand;
        }

        /// <summary>
        /// For example, ClearScreen then ShowForm join to XCLS, 0x1E, XSFM, so the full message is
        /// XBATCH, 0x1C, XCLS, 0x1E, XSFM. An empty list leaves cmd null, so the message is just
        /// XBATCH and one field separator.
        /// </summary>
        public static CommandBatch GetInstance(List<FormCommandBase> lstCommands)
        {
            bool first = true;
            string cmd = null;
            foreach (var command in lstCommands)
            {
                if (first)
                {
                    first = false;
                    cmd = command.CommandAsString;
                }
                else
                    cmd += (RS_AS_STRING + command.CommandAsString);
            }
            return new CommandBatch(lstCommands, cmd);
        }
    }
}
