/*
 * Describes a rectangle placed relative to one corner of a container, loaded from and saved to XML
 * through cUtilities. For right and lower origins, Left and Top are measured from the container's
 * right or bottom edge. GetLeft and GetTop turn them into upper-left coordinates.
 */
namespace PribeNex
{
    using System;
    using System.Windows.Forms;

    public class cSmartCoordinates
    {
        public eSmartCoordinateOrigin Origin { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        /// <summary>
        /// For a right origin the result is withinWidth minus (Width minus Left). With withinWidth
        /// 800, Width 200 and Left -10 it is 800 - 210 = 590, leaving the right edge 10 pixels
        /// inside the container.
        /// </summary>
        public int GetLeft(int withinWidth)
        {
            int retone = Left;

            if (Origin == eSmartCoordinateOrigin.lowerright || Origin == eSmartCoordinateOrigin.upperright)
            {
                retone = (withinWidth - (Width - Left));
            }

            return retone;
        }

        /// <summary>
        /// Same rule vertically for the lower origins, using Height and Top.
        /// </summary>
        public int GetTop(int withinHeight)
        {
            int retone = Top;

            if (Origin == eSmartCoordinateOrigin.lowerright || Origin == eSmartCoordinateOrigin.lowerleft)
            {
                retone = (withinHeight - (Height - Top));
            }

            return retone;
        }

        public void Clear()
        {
            Origin = eSmartCoordinateOrigin.upperleft;
            Left = 0;
            Top = 0;
            Height = 0;
            Width = 0;
        }

        /// <summary>
        /// Left and Top are written under the tags X and Y, which FromXML reads back.
        /// </summary>
        public string ToXml(string sectionName = "", int depth = 1)
        {
            int subdepth = string.IsNullOrWhiteSpace(sectionName) ? depth : depth + 1;

            string retone = cUtilities.xml("Origin", this.Origin.ToString(), subdepth) + "\r\n";
            retone += cUtilities.xml("X", this.Left.ToString(), subdepth) + "\r\n";
            retone += cUtilities.xml("Y", this.Top.ToString(), subdepth) + "\r\n";
            retone += cUtilities.xml("Width", this.Width.ToString(), subdepth) + "\r\n";
            retone += cUtilities.xml("Height", this.Height.ToString(), subdepth) + "\r\n";

            if (!string.IsNullOrWhiteSpace(sectionName))
            {
                return cUtilities.tabs(depth) + "<" + sectionName + ">\r\n" + retone + cUtilities.tabs(depth) + "</" + sectionName + ">\r\n";
            }
            else
            {
                return retone;
            }
        }

        /// <summary>
        /// An origin name Enum.TryParse cannot read leaves the upperleft origin set by Clear, and
        /// missing numbers are read from the default "0".
        /// </summary>
        public void FromXML(string xml, string sectionName = "")
        {
            this.Clear();
            eSmartCoordinateOrigin parsedInt;
            string working_string = string.IsNullOrWhiteSpace(sectionName) ? xml : cUtilities.XMLExtract(xml, sectionName, "");


            if (Enum.TryParse(cUtilities.XMLExtract(working_string, "Origin", ""), out parsedInt))
            {
                this.Origin = parsedInt;
            }

            this.Left = cUtilities.safe_str_to_int(cUtilities.XMLExtract(working_string, "X", "0"), 0);
            this.Top = cUtilities.safe_str_to_int(cUtilities.XMLExtract(working_string, "Y", "0"), 0);
            this.Width = cUtilities.safe_str_to_int(cUtilities.XMLExtract(working_string, "Width", "0"), 0);
            this.Height = cUtilities.safe_str_to_int(cUtilities.XMLExtract(working_string, "Height", "0"), 0);
        }
    }
}
