/*
 * Holds two plain data holders: a set of capability and virtual-device flags that can be reset to
 * false, and a record of one device entry's type, picture, name, selection, connection and drawing
 * rectangle. Neither type uses the other, and values change only through public fields, setters or
 * properties.
 */
using System.Drawing;
using IDTechSDK;
using System.Drawing;

namespace Augusta
{
    class DeviceProfile
    {
        public bool supportMSR = false;
        public bool supportPIN = false;
        public bool supportICC = false;
        public bool supportCTL = false;
        public bool supportICCEMVL2 = false;
        public bool supportCTLSEMVL2 = false;
        public bool needVirtualDeviceLCD = false;
        public bool needVirtualDeviceMSR = false;
        public bool needVirtualDevicePIN = false;
        /// <summary>
        /// Sets every flag back to false, the same values the field initializers give, so a reused
        /// profile reports no capabilities and no virtual devices.
        /// </summary>
        public void defaultSet()
        {
            supportMSR = false;
            supportPIN = false;
            supportICC = false;
            supportCTL = false;
            supportICCEMVL2 = false;
            supportCTLSEMVL2 = false;

            needVirtualDeviceLCD = false;
            needVirtualDeviceMSR = false;
            needVirtualDevicePIN = false;
            
        }
        
    }
    public class DeviceInfo
    {
        /// <summary>
        /// Copies each argument into its property without checks, so a null picture or name is
        /// stored as given.
        /// </summary>
        public DeviceInfo(
            IDT_DEVICE_Types _type,
            Image _productPicture,
            string _name,
            bool _selected,
            bool _connected,
            Rectangle _drawRectangle)
        {
            type = _type;
            productPicture = _productPicture;
            name = _name;
            selected = _selected;

            connected = _connected;
            drawRectangle = _drawRectangle;
        }

        #region function
        /// <summary>
        /// These setters behave like assigning the auto-properties directly, with no other side
        /// effect.
        /// </summary>
        public void setRectangle(Rectangle _drawRectangle)
        {
            drawRectangle = _drawRectangle;
        }
        public void setSelected(bool _selected)
        {
            selected = _selected;
        }
        public void setConnected(bool _connected)
        {
            connected = _connected;
        }
        #endregion

        #region property
        public IDT_DEVICE_Types type { get;  set; }
        public Image productPicture { get;  set; }
        public string name { get;  set; }
        public bool selected { get; set; }
        public bool connected { get;  set; }
        public Rectangle drawRectangle { get;  set; }
        #endregion

        
    }
}
