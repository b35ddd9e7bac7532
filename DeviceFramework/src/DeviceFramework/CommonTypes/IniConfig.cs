/*
 * Parses a device INI file into case-insensitive section and key maps and serves typed lookups on
 * them, each falling back to a caller default. IniConfig.Load reads the whole file once. Every
 * getter goes through the private GetValue, so a missing section, a missing key and an
 * unconvertible value all lead to the default. Ini.Find picks the file from a configured name, or
 * from the driver's class and assembly names, across the driver and program folders. Ini.Create
 * wraps Find and Load into a success or failure response whose message carries the chosen path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DeviceFramework.Logging;
using NorlaZa;

namespace DeviceFramework.CommonTypes
{
    /// <summary>
    /// The settings of one device INI file ("[Section]" lines, "key=value" lines, ';' or '#'
    /// comments), read once; section and key names are case-insensitive. Every getter takes the
    /// default when the key is missing or its value does not convert.
    /// </summary>
    public class IniConfig
    {
        /// <summary>
        /// Maps each section name to that section's key/value map. Both levels compare names with
        /// OrdinalIgnoreCase, so "[serial]" and "[Serial]" are one section.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _sections;

        public string FileName { get; private set; }

        /// <summary>
        /// Each access builds a new, empty instance with no FileName, so every getter on it returns
        /// its default.
        /// </summary>
        public static IniConfig Empty => new IniConfig(null, new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase));

        private IniConfig(string fileName, Dictionary<string, Dictionary<string, string>> sections)
        {
            FileName = fileName;
            _sections = sections;
        }

        public static IniConfig Load(string fileName)
        {
            var sections = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            Dictionary<string, string> current = null;
            foreach (var raw in File.ReadAllLines(fileName))
            {
                // Lines are trimmed first, so indented comments and headers are recognised too.
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;
                if (line[0] == '[' && line.EndsWith("]"))
                {
                    var name = line.Substring(1, line.Length - 2).Trim();
                    // A repeated section header reopens the existing map, so the keys of both
                    // blocks merge.
                    if (!sections.TryGetValue(name, out current))
                        sections[name] = current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    continue;
                }
                var eq = line.IndexOf('=');
                // Skips lines without '=', lines starting with '=' (which would give an empty key)
                // and any key line before the first section header.
                if (eq <= 0 || current == null)
                    continue;
                var key = line.Substring(0, eq).Trim();
                // The first occurrence of a key wins, and later duplicates in the same section are
                // ignored. The value is trimmed and then stripped of quotes at both ends, e.g.
                // Port = "COM3" stores COM3.
                if (!current.ContainsKey(key))
                    current[key] = line.Substring(eq + 1).Trim().Trim('"');
            }
            return new IniConfig(fileName, sections);
        }

        /// <summary>
        /// One value straight from a file; null when the file, section or key is missing.
        /// </summary>
        public static string GetIniValue(string fileName, string section, string key)
        {
            // Loads and parses the whole file on every call, so repeated lookups should use Load
            // once and then the getters.
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return null;
            return Load(fileName).GetValue(section, key);
        }

        private string GetValue(string section, string key)
        {
            Dictionary<string, string> values;
            string value;
            // Null stands for both a missing section and a missing key; the public getters turn it
            // into their default.
            return _sections.TryGetValue(section, out values) && values.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string section, string key, string defaultValue)
        {
            return GetValue(section, key) ?? defaultValue;
        }

        public int GetInt(string section, string key, int defaultValue)
        {
            int value;
            // A null value fails TryParse and yields the default. NumberStyles.Integer accepts a
            // sign and surrounding spaces but not hex, so "0x10" also gives the default.
            return Int32.TryParse(GetValue(section, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public bool GetBoolean(string section, string key, bool defaultValue)
        {
            var value = GetValue(section, key);
            if (value == null)
                return defaultValue;
            // Only these ten words count, in any case; "2" or "maybe" returns the default rather
            // than false.
            switch (value.Trim().ToLowerInvariant())
            {
                case "1": case "true": case "yes": case "on": case "y":
                    return true;
                case "0": case "false": case "no": case "off": case "n":
                    return false;
                default:
                    return defaultValue;
            }
        }

        public IEnumerable<string> GetStringArray(string section, string key, IEnumerable<string> defaultValue, char separator = ',')
        {
            var value = GetValue(section, key);
            // An empty value returns an empty sequence, not the default. Items are not trimmed, so
            // "a, b" gives "a" and " b".
            return value == null ? defaultValue : value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }

        public int[] GetIntArray(string section, string key, int[] defaultValue)
        {
            var value = GetValue(section, key);
            if (value == null)
                return defaultValue;
            var result = new List<int>();
            foreach (var item in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int number;
                // One bad item discards the whole list: "1, 2,,3" gives {1, 2, 3}, but "1,x" gives
                // the default.
                if (!Int32.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                    return defaultValue;
                result.Add(number);
            }
            return result.ToArray();
        }

        public bool TryGetEnum<T>(string section, string key, out T value) where T : struct
        {
            var text = GetValue(section, key);
            value = default(T);
            // Names match case-insensitively, and IsDefined rejects numbers that have no named
            // member, so "99" returns false. The out value is meaningful only when true is
            // returned.
            return text != null && Enum.TryParse(text.Trim(), true, out value) && Enum.IsDefined(typeof(T), value);
        }

        /// <summary>
        /// "key,value;key,value" pairs, each value converted by the given function.
        /// </summary>
        public IEnumerable<KeyValuePair<string, T>> GetKeyValuePairs<T>(string section, string key, Func<string, T> convert, string defaultValue)
        {
            // The default string is parsed the same way as a stored value. Each ';' entry is split
            // at its first comma only, and entries without a comma are skipped: "A,1;B,2,3;C"
            // gives A→"1" and B→"2,3". ToList runs the converter at once, so its exceptions
            // surface here.
            return (GetValue(section, key) ?? defaultValue)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { ',' }, 2))
                .Where(parts => parts.Length == 2)
                .Select(parts => new KeyValuePair<string, T>(parts[0].Trim(), convert(parts[1].Trim())))
                .ToList();
        }

        public Dictionary<string, decimal> GetKeyDecimalPairs(string section, string key, string defaultValue)
        {
            var result = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);
            // Decimal.Parse throws on a bad value instead of defaulting. A later pair with the
            // same key, in any case, overwrites the earlier one.
            foreach (var pair in GetKeyValuePairs(section, key, v => Decimal.Parse(v, NumberStyles.Number, CultureInfo.InvariantCulture), defaultValue))
                result[pair.Key] = pair.Value;
            return result;
        }

        /// <summary>
        /// The values of keys prefix1, prefix2, ... in order; the comma separated default when
        /// there are none.
        /// </summary>
        public IEnumerable<string> GetNumberedParamArray(string section, string keyPrefix, string defaultValue)
        {
            var result = new List<string>();
            string value;
            // Numbering starts at 1 and stops at the first gap, so with prefix1, prefix2 and
            // prefix4 only the first two values are returned.
            for (var i = 1; (value = GetValue(section, keyPrefix + i)) != null; i++)
                result.Add(value);
            return result.Count > 0 ? result : (IEnumerable<string>)defaultValue.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>
    /// Locates and loads the device INI file.
    /// </summary>
    public static class Ini
    {
        /// <summary>
        /// The configured file (as given, then beside the driver assembly, then in the program's
        /// folder); without one, "&lt;DLL class&gt;.ini" or "&lt;assembly name&gt;.ini" in those folders.
        /// Null when none exists.
        /// </summary>
        public static string Find(string configFile, string dllClass, string asmName, string asmPath)
        {
            // A configured name replaces both derived names. Otherwise the DLL class name is tried
            // before the assembly name, each with ".ini" added.
            var names = !String.IsNullOrWhiteSpace(configFile)
                ? new[] { configFile }
                : new[] { dllClass, asmName }.Where(n => !String.IsNullOrWhiteSpace(n)).Select(n => n + ".ini").ToArray();
            // The driver assembly's folder comes before the program base folder; a missing
            // assembly path drops that folder from the list.
            var folders = new[] { String.IsNullOrEmpty(asmPath) ? null : Path.GetDirectoryName(asmPath), AppDomain.CurrentDomain.BaseDirectory }
                .Where(f => !String.IsNullOrEmpty(f)).ToArray();

            foreach (var name in names)
            {
                // A rooted name that exists is returned as is. Relative names are looked up only
                // in the folders, never in the current directory, and each name is tried in every
                // folder before the next name.
                if (Path.IsPathRooted(name) && File.Exists(name))
                    return name;
                foreach (var folder in folders)
                {
                    var full = Path.Combine(folder, name);
                    if (File.Exists(full))
                        return full;
                }
            }
            return null;
        }

        /// <summary>
        /// The loaded INI; the message holds the file's full name.
        /// </summary>
        public static IResponse<IniConfig> Create(string configFile, string dllClass, string asmName, string asmPath, ILogger log)
        {
            var fileName = Find(configFile, dllClass, asmName, asmPath);
            if (fileName == null)
                return Response<IniConfig>.Failure("INI file '" + (configFile ?? dllClass ?? asmName) + "' not found");
            try
            {
                // The path goes into the success message so callers can log which file was used.
                // Read or access errors from Load become a failure below instead of propagating.
                return Response<IniConfig>.Success(IniConfig.Load(fileName), fileName);
            }
            catch (Exception ex)
            {
                return Response<IniConfig>.Failure("Unable to read INI file '" + fileName + "': " + ex.Message);
            }
        }
    }
}
