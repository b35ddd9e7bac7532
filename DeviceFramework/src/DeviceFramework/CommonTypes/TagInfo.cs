/*
 * Holds descriptive data about one tag: its identifier, name, description, source, enclosing
 * templates, sizes, encoding and format. It has settable properties only, with no validation or
 * logic.
 */
using DeviceFramework.Data;

namespace DeviceFramework.CommonTypes
{
    public class TagInfo
    {
        public string Tag { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Source { get; set; }
        public string[] Template { get; set; }
        /// <summary>
        /// Bytes
        /// </summary>
        public int Size { get; set; }
        /// <summary>
        ///  Bytes
        /// </summary>
        public int? MaxSize { get; set; }
        public DataEncodingType Encoding { get; set; }
        public string Format { get; set; }
    }
}
