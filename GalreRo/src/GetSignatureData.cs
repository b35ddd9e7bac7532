/*
 * Builds the S00 command and assembles the replies that the caller feeds into Response one message
 * at a time. An S01 message fills the header values: total bytes, bytes per packet, format,
 * endianness and resolution. Each S02 message sets More and LastPacketSize and may append a data
 * packet. SignatureData joins all stored packets in arrival order, and every S01 or S02 message
 * adds one hex log entry.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace GalreRo
{
    public class GetSignatureData : FormCommandBase
    {
        public new byte[] Response
        {
            set
            {
                if (value == null) throw new ArgumentNullException("Response byte array is null.", innerException: null);
                // A lone 0x04 byte sets IsCancelled and returns before any other state changes.
                if (value.Length == 1 && value[0] == 4)
                {
                    IsCancelled = true;
                    return;
                }
                if (value.Length < 3) throw new ArgumentException("Response byte array is to short (len < 3).");
                // The log list is created on first use; entries accumulate across calls and
                // nothing here clears them.
                if (ResponseAsHexString == null)
                    ResponseAsHexString = new List<string>();
                switch (Encoding.UTF8.GetString(value, 0, 3))
                {
                    case "S01":
                        if (value.Length < 17) throw new ArgumentException("S01 response byte array is to short (len < 17).");

                        // Fields sit at fixed offsets: five digits at 3, four digits at 8, one
                        // character each at 12 and 13, and three digits at 14. Non-digit text
                        // makes Int32.Parse throw FormatException.
                        TotalBytes = Int32.Parse(Encoding.UTF8.GetString(value, 3, 5));
                        BytesPerPacket = Int32.Parse(Encoding.UTF8.GetString(value, 8, 4));
                        SignatureFormat = (char)value[12];
                        Endianness = (char)value[13];
                        Resolution = Int32.Parse(Encoding.UTF8.GetString(value, 14, 3));
                        ResponseAsHexString.Add(Encoding.UTF8.GetString(value, 0, 3) + Helper.ToHexString(value, 3, value.Length - 2));
                        break;
                    case "S02":
                        if (value.Length < 8) throw new ArgumentException("S02 response byte array is to short (len < 8).");

                        More = (char)value[3];
                        LastPacketSize = Int32.Parse(Encoding.UTF8.GetString(value, 4, 4));
                        if (value.Length > 8)
                        {
                            // Keeps bytes from index 8 up to the last two, so a 30-byte message
                            // stores 20 data bytes.
                            var data = new byte[value.Length - 8 - 2];
                            Array.Copy(value, 8, data, 0, data.Length);
                            _signatureData.Add(data);
                        }
                        ResponseAsHexString.Add(Encoding.UTF8.GetString(value, 0, 3) + Helper.ToHexString(value, 3, value.Length - 2));
                        break;
                    default:
                        throw new ArgumentException("Unknown response message type.");
                }
            }
        }
        public new List<string> ResponseAsHexString { get; protected set; }

        public bool IsCancelled { get; private set; }

        #region First packet
        public int TotalBytes { get; private set; }
        public int BytesPerPacket { get; private set; }
        public char SignatureFormat { get; private set; }
        public char Endianness { get; private set; }
        public int Resolution { get; private set; }
        #endregion
        #region Following packets
        public char More { get; private set; }
        public int LastPacketSize { get; private set; }
        #endregion
        /// <summary>
        /// Nothing here clears the list, so packets from every S02 message stay for the life of the
        /// instance.
        /// </summary>
        private List<byte[]> _signatureData = new List<byte[]>();
        public byte[] SignatureData
        {
            get
            {
                // Builds a new array on each read: it first totals the packet lengths, then copies
                // the packets end to end. With no packets it returns an empty array.
                int numBytes = 0;
                foreach (var packet in _signatureData)
                    numBytes += packet.Length;
                var data = new byte[numBytes];
                int i = 0;
                foreach (var packet in _signatureData)
                {
                    packet.CopyTo(data, i);
                    i += packet.Length;
                }
                return data;
            }
        }

        /// <summary>
        /// Passes true so any text is appended without a separator; with no text the command is
        /// just S00.
        /// </summary>
        public GetSignatureData() : base("S00", true)
        {
        }

        public GetSignatureData(string disclaimerText) : base("S00", true, disclaimerText)
        {
        }
    }
}
