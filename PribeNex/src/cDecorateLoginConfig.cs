/*
 * Reads and writes the settings for an optional message and image on the login screen, kept as a
 * Configuration section in a text file. Construction loads the file if it exists; otherwise it
 * fills in defaults and writes them out, so the file exists next time. ToXml and FromXML use the
 * same tag names and hand each location to cSmartCoordinates. Those location objects are created
 * once and reused by Clear, Defaults and Load.
 */
namespace PribeNex
{
    using System;
    using System.Windows.Forms;
    using System.IO;
    using System.Reflection;

    public class cDecorateLoginConfig
    {
        public string Filename = "";

        public bool ShowMessage { get; set; }
        public string Message { get; set; }
        public string MessageFont { get; set; }
        public cSmartCoordinates MessageLocation { get; set; }

        public bool ShowImage { get; set; }
        public string ImageFilename { get; set; }
        public cSmartCoordinates ImageLocation { get; set; }

        /// <summary>
        /// Fixed file name in the folder of the entry assembly, not the current working directory.
        /// </summary>
        public static string DefaultFilename { get { return (System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(System.Reflection.Assembly.GetEntryAssembly().Location)) + "\\TaldeToLoginScreen.cfg"); } }

        /// <summary>
        /// Both location objects must exist before Load or Defaults run, because Clear and Defaults
        /// write into them rather than replacing them.
        /// </summary>
        public cDecorateLoginConfig(string filename = "")
        {
            Filename = string.IsNullOrEmpty(filename) ? DefaultFilename : filename;
            MessageLocation = new cSmartCoordinates();
            ImageLocation = new cSmartCoordinates();

            if (File.Exists(Filename))
            {
                Load();
            }
            else
            {
                Defaults();
                Save();
            }

        }

        public void Clear()
        {
            ShowMessage = false;
            Message = "";
            MessageFont = "";
            MessageLocation.Clear();

            ShowImage = false;
            ImageFilename = "";
            ImageLocation.Clear();
        }

        /// <summary>
        /// When sectionName is given, the fields sit one level deeper than the wrapping tags. Each
        /// location brings its own trailing line break, hence the empty string after it.
        /// </summary>
        public string ToXml(string sectionName = "", int depth = 0)
        {
            int subdepth = string.IsNullOrWhiteSpace(sectionName) ? depth : depth + 1;
            string retone = "";

            retone += cUtilities.xml("ShowMessage", ShowMessage ? "Y" : "N", subdepth) + "\r\n";
            retone += cUtilities.xml("Message", Message, subdepth) + "\r\n";
            retone += cUtilities.xml("MessageFont", MessageFont, subdepth) + "\r\n";
            retone += MessageLocation.ToXml("MessageLocation", subdepth) + "";

            retone += cUtilities.xml("ShowImage", ShowImage ? "Y" : "N", subdepth) + "\r\n";
            retone += cUtilities.xml("ImageFilename", ImageFilename, subdepth) + "\r\n";
            retone += ImageLocation.ToXml("ImageLocation", subdepth) + "";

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
        /// Resets everything first; a missing tag is read as "N", as an empty string or as an empty
        /// location.
        /// </summary>
        public void FromXML(string xml, string sectionName = "")
        {
            this.Clear();
            string working_xml = string.IsNullOrWhiteSpace(sectionName) ? xml : cUtilities.XMLExtract(xml, sectionName);

            ShowMessage = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(working_xml, "ShowMessage", "N"), false);
            Message = cUtilities.XMLExtract(working_xml, "Message", "");
            MessageFont = cUtilities.XMLExtract(working_xml, "MessageFont", "");
            MessageLocation.FromXML(cUtilities.XMLExtract(working_xml, "MessageLocation", ""));

            ShowImage = cUtilities.safe_str_to_bool(cUtilities.XMLExtract(working_xml, "ShowImage", "N"), false);
            ImageFilename = cUtilities.XMLExtract(working_xml, "ImageFilename", "");
            ImageLocation.FromXML(cUtilities.XMLExtract(working_xml, "ImageLocation", ""));

        }

        /// <summary>
        /// Clears first, so a missing file leaves cleared values rather than the previous ones;
        /// only the Configuration section is read.
        /// </summary>
        public void Load()
        {
            this.Clear();

            if (File.Exists(Filename))
            {
                string raw = File.ReadAllText(Filename);
                FromXML(raw, "Configuration");
            }
        }

        /// <summary>
        /// Overwrites the file with the Configuration section, followed by plain notes on origin
        /// values that lie outside the section Load extracts.
        /// </summary>
        public void Save()
        {
            string raw = ToXml("Configuration");
            raw += System.Environment.NewLine + System.Environment.NewLine + "Valid Values for Origin Fields Include..." + System.Environment.NewLine;
            raw += "  upperleft       (positive x, positive y)" + System.Environment.NewLine;
            raw += "  upperright      (negative x, positive y)" + System.Environment.NewLine;
            raw += "  lowerleft       (positive x, negative y)" + System.Environment.NewLine;
            raw += "  lowerright      (negative x, negative y)" + System.Environment.NewLine + System.Environment.NewLine;
            raw += "  Decorations will not be displayed if they overlap with the login box.";

            File.WriteAllText(Filename, raw);
        }

        /// <summary>
        /// Unlike Clear, sets a message font; both locations start at the upper-left origin with
        /// zero size.
        /// </summary>
        public void Defaults()
        {
            ShowMessage = false;
            Message = "";
            MessageFont = "Tahoma,12.5,Regular";
            MessageLocation.Origin = eSmartCoordinateOrigin.upperleft;
            MessageLocation.Left = 0;
            MessageLocation.Top = 0;
            MessageLocation.Height = 0;
            MessageLocation.Width = 0;

            ShowImage = false;
            ImageFilename = "";
            ImageLocation.Origin = eSmartCoordinateOrigin.upperleft;
            ImageLocation.Left = 0;
            ImageLocation.Top = 0;
            ImageLocation.Height = 0;
            ImageLocation.Width = 0;
        }
    }
}
