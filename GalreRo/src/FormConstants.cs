/*
 * Shared constants: form property names, each paired with a value type tag, ASCII framing control
 * bytes, and response length limits.
 */
namespace GalreRo
{
    internal static class FormConstants
    {
        /// <summary>
        /// Each property name constant is followed by the type tag its value uses.
        /// </summary>
        internal const string PROPERTY_VISIBLE = "VISIBLE";
        internal const string PROPERTY_VISIBLE_TYPE = "BOOL";
        internal const string PROPERTY_CAPTION = "CAPTION";
        internal const string PROPERTY_CAPTION_TYPE = "STRING";
        internal const string PROPERTY_SELECTED = "SELECTED";
        internal const string PROPERTY_SELECTED_TYPE = "BOOL";

        // 0x02
        internal const byte STX = 2;

        // 0x03
        internal const byte ETX = 3;

        // 0x04
        internal const byte EOT = 4;

        // 0x1C
        internal const byte FS = 28;

        // 0x1E
        internal const byte RS = 30;
        /// <summary>
        /// The minimum response length, 2, equals the tail length alone.
        /// </summary>
        internal const int RESPONSE_HEADER_LENGTH = 1;
        internal const int RESPONSE_TAIL_LENGTH = 2;
        internal const int RESPONSE_MIN_LENGTH = 2;
    }
}
