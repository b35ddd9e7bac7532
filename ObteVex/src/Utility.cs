/*
 * Extension methods for turning form requests, objects and strings into text. Every method here
 * returns an empty string whatever its input, so callers get no formatted, quoted or hashed
 * output.
 */
using NorlaZa;

namespace ObteVex
{
    static class Utility
    {
        /// <summary>
        /// A null receiver does not throw, since the body never dereferences it.
        /// </summary>
        public static string ParseToString(this DeviceFormRequest request)
        {
            return "";
        }

        public static string ParseToString(this DeviceFormLineItemRequest request)
        {
            return "";
        }

        /// <summary>
        /// As an extension on object, it applies to every value, including strings and boxed value
        /// types.
        /// </summary>
        public static string ParsePropsToString(this object obj, string name)
        {
            return "";
        }

        public static string ParsePropsToString(this object obj)
        {
            return "";
        }

        public static string ToQuoted(this string str, string name)
        {
            return "";
        }

        public static string ToQuoted(this string str)
        {
            return "";
        }

        public static string ToPlainString(this object obj)
        {
            return "";
        }

        public static string ToHash(this object obj, string name)
        {
            return "";
        }

        public static string ToHash(this object obj)
        {
            return "";
        }
    }
}
