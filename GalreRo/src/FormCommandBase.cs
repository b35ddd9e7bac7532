/*
 * Supplies the shared encoding for the device commands in this document: a name followed by text
 * parameters, either separated by 0x1C or joined directly. The command is stored as text, as UTF-8
 * bytes and as a readable hex form. A derived class calls a protected constructor or
 * SetCommandProperties before anything reads the command, because the Response setter depends on
 * the _cmdName set there. A reply is decoded by skipping the name and one byte and dropping the
 * last two bytes.
 */
using System;
using System.Text;

namespace GalreRo
{
    internal static class Helper
    {
        /// <summary>
        /// The third argument is the exclusive end index, not a count, and the method returns null
        /// when start is not below it. For example, bytes {41,1C,30} from 1 to 3 give
        /// "&lt;1C&gt;&lt;30&gt;".
        /// </summary>
        internal static string ToHexString(byte[] bytes, int start, int length)
        {
            string hex = null;
            for (int i = start; i < length; i++)
                hex += "<" + bytes[i].ToString("X2") + ">";

            return hex;
        }
    }

    public abstract class FormCommandBase
    {
        private static readonly string FS_AS_STRING = "" + '\u001C';
        protected string _cmdName;
        public string CommandAsString { get; protected set; }
        public string CommandAsHexString { get; protected set; }
        public byte[] CommandAsByteArray { get; protected set; }
        public byte[] Response
        {
            set
            {
                if (value == null) throw new ArgumentNullException("Response byte array is null.", innerException: null);
                if (value.Length < _cmdName.Length + 2)
                    throw new ArgumentException("Response byte array is to short.");
                // For example, name XCLB with a 10-byte reply decodes bytes 5 to 7.
                ReturnValue = Encoding.UTF8.GetString(value, _cmdName.Length + 1, value.Length - _cmdName.Length - 1 - 2);
                // The hex part also covers the byte right after the name and stops before the last
                // two bytes.
                ResponseAsHexString = Encoding.UTF8.GetString(value, 0, _cmdName.Length) + Helper.ToHexString(value, _cmdName.Length, value.Length - 2);
            }
        }
        public string ResponseAsHexString { get; protected set; }
        public string ReturnValue { get; protected set; }

        /// <summary>
        /// Leaves every property null, so a class using this constructor must call
        /// SetCommandProperties itself.
        /// </summary>
        protected FormCommandBase()
        {
        }

        /// <summary>
        /// field separated message
        /// </summary>
        protected FormCommandBase(string cmdName, params string[] parms)
        {
            SetCommandProperties(cmdName, false, parms);
        }

        /// <summary>
        /// not field separated message
        /// </summary>
        protected FormCommandBase(string cmdName, bool ommitFieldSeparator, params string[] parms)
        {
            SetCommandProperties(cmdName, ommitFieldSeparator, parms);
        }

        protected void SetCommandProperties(string cmdName, bool ommitFieldSeparator, params string[] parms)
        {
            _cmdName = cmdName;

            string cmdAsString = cmdName;
            // When parameters are joined without separators, a null parameter adds nothing,
            // because concatenating null leaves the string unchanged.
            if (ommitFieldSeparator)
                for (int i = 0; i < parms.Length; i++)
                    cmdAsString += parms[i];
            else
                for (int i = 0; i < parms.Length; i++)
                    cmdAsString += (FS_AS_STRING + parms[i]);

            CommandAsString = cmdAsString;
            var cmdAsByteArray = Encoding.UTF8.GetBytes(cmdAsString);
            CommandAsByteArray = cmdAsByteArray;

            // The hex form covers every byte after the name, so ClearListbox("L1") gives
            // XCLB<1C><4C><31>.
            string cmdAsHexString = cmdName + Helper.ToHexString(cmdAsByteArray, cmdName.Length, cmdAsByteArray.Length);
            CommandAsHexString = cmdAsHexString;
        }
    }
}
