/*
 * A plain value type giving a screen's width, height and horizontal indent.
 */
namespace RalteRen
{
    public struct DeviceScreenSize
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int HorizontalIndent { get; set; }
    }
}
