/*
 * Builds the bare XGID command and turns its reply into rows of three text fields. The reply
 * payload, taken the same way as in the base class, is split at field separators (0x1C) and cut
 * into groups of three.
 */
using System;
using System.Linq;
using System.Text;

namespace GalreRo
{
    public class GetInputData : FormCommandBase
    {
        public new byte[] Response
        {
            set
            {
                if (value == null) throw new ArgumentNullException("Response byte array is null.", innerException: null);
                if (value.Length < _cmdName.Length + 2)
                    throw new ArgumentException("Response byte array is to short.");
                // The trailing 2 bytes are left out of the split. The byte range is decoded
                // directly, so multi-byte text lines up with the byte length.
                var data = Encoding.UTF8.GetString(value, _cmdName.Length + 1, Math.Max(0, value.Length - _cmdName.Length - 3)).Split(new char[] { '\u001C' });
                // This rounds up: 7 fields give 2 rows, then 3, and the last row is {f7, null,
                // null}.
                int numRows = data.Length / 3;
                if (numRows * 3 < data.Length) numRows++;
                var fields = new string[numRows][];
                for (int r = 0, rad = 0; r < numRows; r++, rad += 3)
                {
                    var values = new string[3];
                    // Copies at most three values, so missing slots in the last row stay null. An
                    // empty payload still gives one row {"", null, null}.
                    Array.Copy(data, rad, values, 0, Math.Min(3, data.Length - rad));
                    fields[r] = values;
                }
                ReturnValue = fields;
                ResponseAsHexString = Encoding.UTF8.GetString(value, 0, _cmdName.Length) + Helper.ToHexString(value, _cmdName.Length, value.Length - 2);
            }
        }
        public new string[][] ReturnValue { get; protected set; }

        public GetInputData() : base("XGID")
        {
        }
    }
}
