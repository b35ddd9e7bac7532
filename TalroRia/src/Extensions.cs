/*
 * Null-tolerant string comparison and a prefix lookup over device command parameters.
 */
using System;
using System.Collections.Generic;
using RaldaRio.Commands;

namespace TalroRia
{
    internal static class Extensions
    {
        public static bool IsEqual(this string left, string right, StringComparison stringComparison = StringComparison.Ordinal)
        {
            // Two nulls count as equal and exactly one null as unequal, so callers need no null
            // check on either side.
            if ((null == left) && (null == right))
            {
                return true;
            }
            if (null == left || null == right)
            {
                return false;
            }

            return left.Equals(right, stringComparison);
        }

        /// <summary>
        /// Returns the text after the first parameter whose Value starts with parameterName. For
        /// example, name "TIP=" and value "TIP=150" give "150", and no match gives defaultValue.
        /// </summary>
        public static string GetValue(this List<CommandParameter> commandParameters, string parameterName, string defaultValue = "")
        {
            var cp = commandParameters.Find(parameter => parameter != null && parameter.Value != null && parameter.Value.StartsWith(parameterName, StringComparison.Ordinal));
            if (cp == null)
                return defaultValue;
            else if (cp.Value == null || parameterName.Length > cp.Value.Length)
                return defaultValue;
            else
                return cp.Value.Substring(parameterName.Length);
        }
    }
}
