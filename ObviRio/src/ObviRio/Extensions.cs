/*
 * Reflection helpers that move public instance property values between objects and XElements.
 * GetNonDefaultPropsElements writes the properties that differ from a reference object, and
 * SetObjectValues reads child elements back into properties. ConvertPropertiesTo copies same-named
 * properties between two types. CastTo is the shared conversion step for both the reading and the
 * copying paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace ObviRio
{
    internal static class Extensions
    {
        /// <summary>
        /// Yields lazily, so properties are read only when the result is enumerated. A property is
        /// emitted when its name is in alwaysPresentNames or its value differs from defaultObj's
        /// under BoxedValueEquals; each element is named after the property.
        /// </summary>
        public static IEnumerable<XElement> GetNonDefaultPropsElements<T>(this T obj, T defaultObj,
            params string[] alwaysPresentNames)
        {
            var properties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var runtimeProp in properties)
            {
                var defaultValue = runtimeProp.GetValue(defaultObj);
                var runtimeValue = runtimeProp.GetValue(obj);
                if (!alwaysPresentNames.Contains(runtimeProp.Name) && runtimeValue.BoxedValueEquals(defaultValue))
                    continue;

                yield return new XElement(runtimeProp.Name, runtimeValue);
            }
        }

        /// <summary>
        /// Value types compare by Equals, but reference types, strings included, compare by
        /// reference, so two separately built equal strings count as different. Values of different
        /// runtime types are never equal, e.g. 1 and 1L.
        /// </summary>
        public static bool BoxedValueEquals(this object x, object y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (ReferenceEquals(x, null)
                || ReferenceEquals(y, null))
                return false;

            var type = x.GetType();
            if (type != y.GetType())
                return false;

            if (type.IsValueType)
                return x.Equals(y);

            return x == y;
        }

        /// <summary>
        /// Matches child elements to property names ignoring case, and the first match wins;
        /// properties with no element keep their value. An element with children is passed on as
        /// its concatenated child XML, not its text.
        /// </summary>
        public static T SetObjectValues<T>(this T obj, XElement xml)
        {
            var properties = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var prop in properties)
            {
                var element = xml.FindElementAnyCase(prop.Name);
                if (element == null)
                    continue;

                string elementString;
                if (!element.HasElements)
                {
                    elementString = element.Value;
                }
                else
                {
                    elementString = string.Join(string.Empty, element.Elements().Select(childElement => childElement.ToString()));
                }

                // A value that cannot be converted, such as empty text for an int property, throws
                // InvalidCastException and stops the loop with earlier properties already set.
                var propValue = CastTo(elementString, prop.PropertyType);
                prop.SetValue(obj, propValue);
            }
            return obj;
        }

        /// <summary>
        /// Returns null instead of throwing for malformed input, so callers must check the result.
        /// </summary>
        public static XElement ParseXml(this string xmlString)
        {
            try
            {
                return XElement.Parse(xmlString);
            }
            catch
            {
                return null;
            }
        }

        public static XElement FindElementAnyCase(this XElement xml, string name)
        {
            return xml.Elements()
                .FirstOrDefault(element =>
                    element.Name.LocalName.ToString().Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// value must not be null. Nullable targets convert to their underlying type, e.g. "5" to
        /// int? becomes 5 through Convert.ChangeType.
        /// </summary>
        public static object CastTo(this object value, Type targetType)
        {
            var valueType = value.GetType();
            if (valueType == targetType)
                return value;

            try
            {
                return Convert.ChangeType(value, Nullable.GetUnderlyingType(targetType) ?? targetType);
            }
            catch (Exception e)
            {
                throw new InvalidCastException($"Failed to cast the value of the type '{valueType}' to '{targetType}'.", e);
            }
        }

        /// <summary>
        /// Properties are matched by name ignoring case; a source value that fails conversion,
        /// including a null one, is skipped and leaves the destination's default.
        /// </summary>
        public static TResp ConvertPropertiesTo<TResp, T>(this T src)
            where TResp : class, new()
            where T : class,new()
        {
            var destObj = new TResp();
            var srcProps = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            var destProps = typeof(TResp).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var srcProp in srcProps)
            {
                var destProp = destProps.FirstOrDefault(prop => prop.Name.Equals(srcProp.Name, StringComparison.OrdinalIgnoreCase));
                if (destProp == null)
                    continue;

                var srcValue = srcProp.GetValue(src);
                object destValue;
                try
                {
                    destValue = srcValue.CastTo(destProp.PropertyType);
                }
                catch
                {
                    continue;
                }
                destProp.SetValue(destObj, destValue);
            }

            return destObj;
        }

        /// <summary>
        /// Fire-and-forget: the task is not returned, so the caller can neither wait for it nor see
        /// its exceptions; a null action does nothing.
        /// </summary>
        public static void InvokeAsTask<T>(this Action<T> action, T parameter)
        {
            if (action != null)
                Task.Run(() => action(parameter));
        }

    }
}
