using System.Drawing;

namespace PribeNex.Properties
{
    /// <summary>
    /// The program's images. The tree holds none, so each is a blank placeholder of its size.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap blank(int width, int height, Color color)
        {
            Bitmap b = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(b)) g.Clear(color);
            return b;
        }

        /// <summary>The resize grip shown on the font size labels.</summary>
        internal static Bitmap resize { get { return blank(16, 16, Color.Transparent); } }

        /// <summary>The swish band across the top of the dialogs.</summary>
        internal static Bitmap swish1 { get { return blank(64, 32, cTransTypeButton.swishGray); } }
    }
}
