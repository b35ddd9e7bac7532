/*
 * Extension helpers: matching an int to an enum member, reading numbered INI keys until the first
 * empty value, inverting two INI sections into a value-to-key map, and invoking optional callbacks
 * quietly.
 */
using System;
using System.Collections.Generic;
using TalsaNex;

namespace ObteVex
{
    internal static class Extensions
    {
        public static bool TryConvertToEnum<T>(this int value, out T enumValue) where T : struct
        {
            // Works only for int-based enums, because the unboxing cast throws
            // InvalidCastException otherwise; with duplicate values, the first member from
            // GetValues wins.
            foreach (T current in Enum.GetValues(typeof(T)))
            {
                // 1) Compare using the enum's underlying int value
                if ((int)(object)current == value)
                {
                    enumValue = current;
                    return true;
                }
            }

            // If no match found, clear the out variable and return false
            enumValue = default(T);
            return false;
        }

        public static IEnumerable<string> GetEnumeration(this IniFile ini, string section, string keyPrefix)
        {
            if (ini == null)
            {
                yield break;
            }

            int itemNumber = 1;
            while (true)
            {
                // Keys are read as keyPrefix1, keyPrefix2 and so on, so a missing number ends the
                // sequence even when later numbers exist.
                var item = ini.GetProfileString(section, keyPrefix + itemNumber++, "");
                if (item.Length <= 0)
                {
                    break;
                }

                yield return item;
            }
        }

        public static Dictionary<string, string> GetDictionary(this IniFile ini, string keysSection, string valuesSection, string keysKeyPrefix)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (ini == null)
            {
                return result;
            }

            foreach (var key in GetEnumeration(ini, keysSection, keysKeyPrefix))
            {
                // Each key's text is itself the prefix in valuesSection, e.g. key "A" reads A1,
                // A2...; every value maps back to "A", and a value listed under two keys keeps the
                // later key.
                foreach (var value in GetEnumeration(ini, valuesSection, key))
                {
                    result[value] = key;
                }
            }
            return result;
        }
        
        public static void SafeInvoke<T>(this Action<T> callback, T data)
        {
            if (callback == null)
            {
                return;
            }

            try
            {
                callback.Invoke(data);
            }
            catch
            {
                // suppressed; a failing callback must not disturb the caller
            }
        }
    }
}
