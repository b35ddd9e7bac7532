using System;
using System.Linq;
using System.Text;

namespace GalreRo
{
    /// <summary>
    /// Form event model. Defines the following properties:
    ///     ControlType
    ///     ControlID
    ///     ControlData
    ///     FormName
    ///     EventAsHexString
    /// </summary>
    public class FormEvent
    {
        /// <summary>
        /// Enumeration for event types
        /// </summary>
        public enum ControlType { KeyPad = 0, Button = 2, Image = 3, CheckBox=6, ListBox=7, Animation = 8, RadioButton = 14, Video = 17, SmartCard = 50, NFC = 60, WICCard = 70 }
        /// <summary>
        /// Event in hex string format.
        /// </summary>
        public string EventAsHexString { get; protected set; }
        /// <summary>
        /// Event control type
        /// </summary>
        public string CtrlType { get; private set; }
        /// <summary>
        /// Event control ID
        /// </summary>
        public string CtrlID { get; private set; }
        /// <summary>
        /// Event control data.
        /// </summary>
        public string CtrlData { get; private set; }
        /// <summary>
        /// Event form name.
        /// </summary>
        public string FormName { get; private set; }

        /// <summary>
        /// Constructor. Recieves the raw event response from the device and parses the response into it's components.
        /// </summary>
        /// <param name="formEvent">Raw event response from device.</param>
        public FormEvent(byte[] formEvent)
        {
            if(formEvent == null)
            {
                throw new ArgumentNullException("formEvent");
            }
            if(formEvent.Length == 0)
            {
                throw new ArgumentException("Empty form event.");
            }
            // The last two bytes are left out of the decoding. Fields are split on the FS
            // character (0x1C), and empty fields are kept, so every field stays at its own
            // position.
            var components = Encoding.UTF8.GetString(formEvent, 0, formEvent.Length-2).Split(new char[]{ '\u001C' }, StringSplitOptions.None);
            // The first field must be exactly "XEVT" (case-sensitive) or the event is rejected.
            if(components.Length == 0 || !components[0].Equals("XEVT"))
            {
                throw new ArgumentException("Missing or invalid 'XEVT' identifier.", "formEvent");
            }
            // Parse event components, handling variable length event messages.
            if(components.Length == 1)
            {
                throw new ArgumentException("Missing control type.", "formEvent");
            }
            // If the control type field does not parse as an integer, it stays 0 and is handled as
            // KeyPad.
            int controlType = 0;
            Int32.TryParse(components[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out controlType);
            switch(controlType)
            {
                // KeyPad, RadioButton and ListBox need at least five fields. Their data is two
                // fields joined by '|', so fields "A" and "B" give "A|B". A shorter event throws
                // IndexOutOfRangeException.
                case (int)ControlType.KeyPad:
                    {
                        CtrlType = components[1];
                        CtrlID = components[2];
                        CtrlData = components[3] + "|" + components[4];
                        // The form name is optional and is null when the sixth field is absent.
                        FormName = components.Length > 5 ? components[5] : null;
                        break;
                    }
                // Button and CheckBox carry a single data field and need at least four fields. The
                // form name, if present, is the fifth field.
                case (int)ControlType.Button:
                    {
                        CtrlType = components[1];
                        CtrlID = components[2];
                        CtrlData = components[3];
                        FormName = components.Length > 4 ? components[4] : null;
                        break;
                    }
                case (int)ControlType.RadioButton:
                    {
                        CtrlType = components[1];
                        CtrlID = components[2];
                        CtrlData = components[3] + "|" + components[4];
                        FormName = components.Length > 5 ? components[5] : null;
                        break;
                    }
                case (int)ControlType.CheckBox:
                    {
                        CtrlType = components[1];
                        CtrlID = components[2];
                        CtrlData = components[3];
                        FormName = components.Length > 4 ? components[4] : null;
                        break;
                    }
                case (int)ControlType.ListBox:
                    {
                        CtrlType = components[1];
                        CtrlID = components[2];
                        CtrlData = components[3] + "|" + components[4];
                        FormName = components.Length > 5 ? components[5] : null;
                        break;
                    }
                default:
                    {
                        // Types in the enumeration without a case here (such as Image or NFC) are
                        // reported as unsupported. Values outside the enumeration are reported as
                        // unknown.
                        if(Enum.IsDefined(typeof(ControlType), controlType))
                        {
                            throw new ArgumentException("Unsupported control type:"+controlType+".", "formEvent");
                        }
                        else
                        {
                            throw new ArgumentException("Unknown control type:"+controlType+".", "formEvent");
                        }
                    }
            }
            // Set the event hex string
            EventAsHexString = Encoding.UTF8.GetString(formEvent, 0, 4) + Helper.ToHexString(formEvent, 4, formEvent.Length - 2);
        }
    }
}
