/*
 * Turns objects into one-line text for log records: any object through its public properties found
 * by reflection, and DeviceDataLists through its three collections. A null is shown as "[null]".
 * Lists are joined with ", " and dictionary pairs are turned into "key=value" entries so they can
 * go through AppendList as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using NorlaZa;

// ReSharper disable ArrangeMethodOrOperatorBody

namespace DeviceFramework.Logging
{
	internal static class LoggerExtensions
	{
		/// <summary>
		/// Builds "Name: 'value'" entries joined by ", ", e.g. Id=5 and Name=null give "Id: '5',
		/// Name: [null]". Any exception thrown while reading a property is turned into the returned
		/// text, so logging a strange object never throws.
		/// </summary>
		public static string ParsePropsToString(this object obj)
		{
			try {
				if (obj == null) {
					return "[null]";
				}

				var sb = new StringBuilder();
				foreach (var prop in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) {
					if (sb.Length > 0) {
						sb.Append(", ");
					}
					sb.AppendProperty(obj, prop);
				}
				return sb.ToString();
			}
			catch (Exception ex) {
				return $"Exception: {ex.GetType().Name}: {ex.Message}";
			}
		}
		private static void AppendProperty(this StringBuilder sb, object obj, PropertyInfo propertyInfo)
		{
			sb.Append(propertyInfo.Name);
			sb.Append(": ");

			var propertyValue = propertyInfo.GetValue(obj);
			if (propertyValue == null) {
				sb.Append("[null]");
				return;
			}

			// Only these exact collection types get the joined form; other collections fall
			// through to the quoted text below.
			var dict = propertyValue as Dictionary<string, string>;
			if (dict != null) {
				sb.AppendDict(dict, propertyInfo.Name);
				return;
			}

			var list = propertyValue as List<string>;
			if (list != null) {
				sb.AppendList(list, propertyInfo.Name);
				return;
			}

			sb.Append('\'');
			// Convert.ChangeType to string fails for values that are not IConvertible; those fall
			// back to ToString.
			sb.Append(propertyValue.TryConvertTypeTo<string>(out var s) ? s : propertyValue.ToString());
			sb.Append('\'');
		}

		/// <summary>
		/// Gives e.g. "DebitAID: a, b; DualAID: c; RIDsBrand: k=v", and "[null]" in place of any
		/// missing collection.
		/// </summary>
		public static string ParseToString(this DeviceDataLists dataLists)
		{
			if (dataLists == null) {
				return "[null]";
			}

			var sb = new StringBuilder();
			sb.AppendList(dataLists.DebitAID, nameof(dataLists.DebitAID));
			sb.Append("; ");
			sb.AppendList(dataLists.DualAID, nameof(dataLists.DualAID));
			sb.Append("; ");
			sb.AppendDict(dataLists.RIDsBrand, nameof(dataLists.RIDsBrand));
			return sb.ToString();
		}

		private static void AppendList(this StringBuilder sb, IEnumerable<string> list, string listName)
		{
			sb.Append(listName);
			sb.Append(": ");
			sb.Append(list != null ? string.Join(", ", list) : "[null]");
		}

		private static void AppendDict(this StringBuilder sb, IEnumerable<KeyValuePair<string, string>> dict, string dictName)
		{
			// A null dictionary is passed on as null, so AppendList prints "[null]".
			sb.AppendList(dict?.Select(kvp => kvp.Key + "=" + kvp.Value), dictName);
		}

		////////////////////////////////////////////////////////////////////////////////

		private static bool TryConvertTypeTo<T>(this object convertValue, out T convertedValue)
		{
			try {
				// On failure the out value is default(T) and false is returned, so callers can
				// choose their own fallback.
				convertedValue = (T) Convert.ChangeType(convertValue, typeof (T));
				return true;
			}
			catch {
				convertedValue = default(T);
				return false;
			}
		}
	}
}
