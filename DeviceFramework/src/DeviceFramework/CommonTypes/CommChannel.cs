/*
 * Describes a communication channel by id, name and description, and formats it for display.
 */
using System;
using System.Diagnostics;
using NorlaZa;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// Class that describes communication channel (Serial, HID, USB, etc)
    /// </summary>
    [DebuggerDisplay("{Id,nq}")]
    public class CommChannel : ICommChannel
    {
        #region ICommChannel implementation

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        #endregion

        public override string ToString()
        {
            // Name is shown only when it is non-blank and differs from Id ignoring case; e.g. Id
            // "COM3" with Name "Printer" gives "COM3: Printer", and a null Id gives "".
            if (string.IsNullOrWhiteSpace(Name) || Id == null || Id.Equals(Name, StringComparison.OrdinalIgnoreCase))
            {
                return Id ?? "";
            }
            return Id + ": " + Name;
        }
    }
}
