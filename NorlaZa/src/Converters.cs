/*
 * Converts objects by reflection: enum values to their Description text, runtime properties to and
 * from string dictionaries, and object graphs to an XElement tree. FromObjectToDictionary flattens
 * properties and merges in the entries of any Dictionary<string,string> property.
 * FromDictionaryToObject writes matching keys back into properties and sends unmatched keys to an
 * inner dictionary. Serialize names an element after the runtime type, then lists either
 * enumerable items or public members. SerializeSetValue picks a text value, an item list or a
 * recursive Serialize call, and a thread-static set stops re-entry into a static member already in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Reflection;
using System.ComponentModel;

namespace NorlaZa
{
    public class Converters
    {
        /// <summary>
        /// Per-thread set of static fields and properties being serialized right now. It is created
        /// lazily, and a member is added before it is written and removed in the finally block, so
        /// re-entering that member further down the same thread's call stack skips it.
        /// </summary>
        [ThreadStatic]
        private static HashSet<MemberInfo> staticMembersInProgress;

        /// <summary>
        /// Finds the enum field named by the value's ToString and returns its DescriptionAttribute
        /// text. Both lookups index [0] without checks, so a value with no matching field (for
        /// example a combined flags value whose ToString is "A, B") or a field without the
        /// attribute throws IndexOutOfRangeException.
        /// </summary>
        public static string FromEnumToString(object enumValue)
        {
            return ((DescriptionAttribute)enumValue.GetType().GetMember(enumValue.ToString())[0]
                .GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description;
        }

        /// <summary>
        /// Returns an empty dictionary for null. Each property becomes Name -&gt; ToString(), and a
        /// null value stays null. A property typed exactly Dictionary&lt;string,string&gt; is not
        /// added under its own name; its entries are copied in instead. Add throws
        /// ArgumentException on a duplicate key, for example an inner entry whose key equals a
        /// property name.
        /// </summary>
        public static Dictionary<string, string> FromObjectToDictionary(object obj)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (obj == null)
                return dictionary;
            foreach (PropertyInfo property in obj.GetType().GetRuntimeProperties())
            {
                if (property.PropertyType == typeof(Dictionary<string, string>))
                {
                    var propertyValue = property.GetValue(obj) as Dictionary<string, string>;
                    if (propertyValue != null)
                    {
                        foreach (KeyValuePair<string, string> kvp in propertyValue)
                            dictionary.Add(kvp.Key, kvp.Value);
                    }
                }
                else
                {
                    var value = property.GetValue(obj);
                    dictionary.Add(property.Name, value != null ? value.ToString() : null);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Fills an existing object and returns that same instance, or null when result is null.
        /// Each entry is first matched against a writable property, ignoring case. An entry that
        /// matches nothing goes into the first non-null Dictionary&lt;string,string&gt; property,
        /// or is dropped if there is none.
        /// </summary>
        public static object FromDictionaryToObject(Dictionary<string, string> dictionary, object result)
        {
            if (result == null)
                return null;

            // Properties are fetched once into an array because both helpers enumerate them again
            // for every entry.
            var resultProperties = result.GetType().GetRuntimeProperties().ToArray();
            var internalGDictionary = GetInternalDictionary(result, resultProperties);
            foreach (KeyValuePair<string, string> kvp in dictionary)
            {
                if (TrySetObjectValue(result, resultProperties, kvp))
                    continue;
                // Add throws if the inner dictionary already holds this key.
                if (internalGDictionary != null)
                    internalGDictionary.Add(kvp.Key, kvp.Value);
            }
            return result;
        }

        /// <summary>
        /// Null dictionary properties are skipped, so a later non-null one can still receive the
        /// unmatched keys.
        /// </summary>
        private static Dictionary<string, string> GetInternalDictionary(object result, IEnumerable<PropertyInfo> resultProperties)
        {
            foreach (PropertyInfo property in resultProperties)
            {
                if (property.PropertyType == typeof(Dictionary<string, string>))
                {
                    var propertyValue = (Dictionary<string, string>)property.GetValue(result);
                    if (propertyValue != null)
                        return propertyValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Stops at the first writable property whose name matches ignoring case and returns true
        /// even when its type is not string, int or bool. Such a key is then consumed without
        /// setting anything and never reaches the inner dictionary. Unparsable input falls back:
        /// "abc" for an int sets 0, and "yes" for a bool sets false, while "True" sets true.
        /// </summary>
        private static bool TrySetObjectValue(object result, IEnumerable<PropertyInfo> resultProperties, KeyValuePair<string, string> kvp)
        {
            foreach (PropertyInfo property in resultProperties)
            {
                if (property.Name.Equals(kvp.Key, StringComparison.OrdinalIgnoreCase) && property.CanWrite)
                {
                    var theType = property.PropertyType;
                    if (theType == typeof(string))
                        property.SetValue(result, kvp.Value);
                    else if (theType == typeof(int))
                    {
                        int value;
                        property.SetValue(result, int.TryParse(kvp.Value, out value) ? value : 0);
                    }
                    else if (theType == typeof(bool))
                    {
                        bool value;
                        property.SetValue(result, bool.TryParse(kvp.Value, out value) && value);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds an element named after the runtime type, with a TypeCategory attribute that
        /// separates classes from value types. A null obj throws at GetType. Generic names are
        /// unmangled, so List&lt;int&gt; gives ListOfInt32.
        /// </summary>
        public static XElement Serialize(object obj)
        {
            Type runtimeType = obj.GetType();
            XElement xElement = null;
            if (runtimeType.IsGenericType)
                xElement = new XElement(UnmangleGenericName(runtimeType.Name, runtimeType.GenericTypeArguments));
            else
                xElement = new XElement(runtimeType.Name);

            if (runtimeType.IsClass)
                xElement.SetAttributeValue("TypeCategory", "refereceType");
            else
                xElement.SetAttributeValue("TypeCategory", "valueType");            

            // String implements IEnumerable but is excluded here, so a string goes through the
            // member walk below instead of the item listing.
            if ((runtimeType.GetInterface("IEnumerable") != null) && (runtimeType.Name.Equals("String") == false))
            {
                SerializeSetValue(xElement, runtimeType, obj);
                return xElement;
            }

            XElement xMemberElement = null;
            // GetMembers also returns methods, constructors and events; the switch acts only on
            // fields and properties and ignores the rest.
            MemberInfo[] memberInfos = runtimeType.GetMembers(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
            foreach (MemberInfo memberInfo in memberInfos)
            {
                // A property counts as static when any of its accessors is static.
                bool isStatic = (memberInfo is FieldInfo && ((FieldInfo)memberInfo).IsStatic) || (memberInfo is PropertyInfo && ((PropertyInfo)memberInfo).GetAccessors().Any(m => m.IsStatic));
                if (isStatic)
                {
                    if (staticMembersInProgress == null)
                        staticMembersInProgress = new HashSet<MemberInfo>();
                    // Add returns false while an outer call on this thread is still serializing
                    // this member. Skipping it breaks cycles such as a type exposing a static
                    // instance of itself. No removal happens on this path, because the outer frame
                    // owns the entry.
                    if (!staticMembersInProgress.Add(memberInfo))
                        continue;
                }
                // The finally also runs on the continue inside the try and when an exception is
                // thrown, so the set never keeps an entry after its frame ends.
                try
                {
                switch (memberInfo.MemberType)
                {
                    case MemberTypes.Field:
                        if (((FieldInfo)memberInfo).GetCustomAttribute(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute)) != null)
                            continue;
                        xMemberElement = new XElement(((FieldInfo)memberInfo).Name);
                        // "Nullable`1[]" is the Name of an array of nullables such as int?[]. An
                        // array type has no generic arguments, so UnmangleGenericName gives
                        // "Nullable" and the Type becomes "Nullable[]".
                        if (((FieldInfo)memberInfo).FieldType.Name.Equals("Nullable`1[]"))
                            xMemberElement.SetAttributeValue("Type", UnmangleGenericName(((FieldInfo)memberInfo).FieldType.Name, ((FieldInfo)memberInfo).FieldType.GetGenericArguments()) + "[]");
                        else if (((FieldInfo)memberInfo).FieldType.IsGenericType)
                            xMemberElement.SetAttributeValue("Type", UnmangleGenericName(((FieldInfo)memberInfo).FieldType.Name, ((FieldInfo)memberInfo).FieldType.GenericTypeArguments));
                        else
                            xMemberElement.SetAttributeValue("Type", ((FieldInfo)memberInfo).FieldType.Name);
                        SerializeSetValue(xMemberElement, ((FieldInfo)memberInfo).FieldType, ((FieldInfo)memberInfo).GetValue(obj));
                        xElement.Add(xMemberElement);
                        break;
                    case MemberTypes.Property:
                        xMemberElement = new XElement(((PropertyInfo)memberInfo).Name);
                        if (((PropertyInfo)memberInfo).PropertyType.Name.Equals("Nullable`1[]"))
                            xMemberElement.SetAttributeValue("Type", UnmangleGenericName(((PropertyInfo)memberInfo).PropertyType.Name, ((PropertyInfo)memberInfo).PropertyType.GetGenericArguments()) + "[]");
                        else if (((PropertyInfo)memberInfo).PropertyType.IsGenericType)
                            xMemberElement.SetAttributeValue("Type", UnmangleGenericName(((PropertyInfo)memberInfo).PropertyType.Name, ((PropertyInfo)memberInfo).PropertyType.GenericTypeArguments));
                        else
                            xMemberElement.SetAttributeValue("Type", ((PropertyInfo)memberInfo).PropertyType.Name);
                        // GetValue passes no index arguments, so properties are expected to be
                        // readable and non-indexed. Any exception propagates out of Serialize once
                        // the finally has cleared the static marker.
                        SerializeSetValue(xMemberElement, ((PropertyInfo)memberInfo).PropertyType, ((PropertyInfo)memberInfo).GetValue(obj));
                        xElement.Add(xMemberElement);
                        break;
                }
                }
                finally
                {
                    if (isStatic)
                        staticMembersInProgress.Remove(memberInfo);
                }
            }

            return xElement;
        }

        /// <summary>
        /// Writes one member's value into xElement, testing the declared type in order. Scalar
        /// types become text, and an object-typed member holding a scalar also records its runtime
        /// Type. Nullable&lt;T&gt; members and arrays of them, and then other enumerables, become
        /// Item children with a Count. Anything else is flattened through Serialize. A null value
        /// is written as Value="null" in every branch that can receive one.
        /// </summary>
        private static void SerializeSetValue(XElement xElement, Type memberType, object memberValue)
        {
            Type runtimeType = (memberValue != null) ? memberValue.GetType() : null;
            // Matching goes by type Name; an enum is recognised because its base type is named
            // Enum.
            if (memberType.IsPrimitive || memberType.Name.Equals("String") || memberType.Name.Equals("Decimal") || memberType.Name.Equals("DateTime") || memberType.Name.Equals("DateTimeOffset") || 
                memberType.Name.Equals("TimeSpan") || memberType.Name.Equals("Guid") || memberType.Name.Equals("Enum") || ((memberType.BaseType != null) && memberType.BaseType.Name.Equals("Enum")))
            {
                if (memberValue == null)
                    xElement.SetAttributeValue("Value", "null");
                else
                    xElement.SetValue(memberValue);
                return;
            }
            // For a member declared as object, the runtime type decides instead of the declared
            // one. An object field holding 5 gets Type="Int32", replacing the "Object" the caller
            // set, and the text 5.
            if ((runtimeType != null) && memberType.Name.Equals("Object"))
            {
                if (runtimeType.IsPrimitive || runtimeType.Name.Equals("String") || runtimeType.Name.Equals("Decimal") || runtimeType.Name.Equals("DateTime") || runtimeType.Name.Equals("DateTimeOffset")
                    || runtimeType.Name.Equals("TimeSpan") || runtimeType.Name.Equals("Guid") || runtimeType.Name.Equals("Enum") || ((runtimeType.BaseType != null) && runtimeType.BaseType.Name.Equals("Enum")))
                {
                    xElement.SetAttributeValue("Type", runtimeType.Name);
                    xElement.SetValue(memberValue);
                    return;
                }
            }
            // Boxing a non-null Nullable<T> yields the underlying value, so its text is written
            // directly.
            if (memberType.Name.Equals("Nullable`1"))
            {
                if (memberValue == null)
                    xElement.SetAttributeValue("Value", "null");
                else
                    xElement.SetValue(memberValue);
                return;
            }
            // Each element's Type comes from the name without its trailing "[]": "Nullable`1[]"
            // becomes "Nullable`1" and then "Nullable", because the array type has no generic
            // arguments.
            if (memberType.Name.Equals("Nullable`1[]"))
            {
                if (memberValue == null)
                    xElement.SetAttributeValue("Value", "null");
                else
                {
                    int i = 0;
                    foreach (object element in ((System.Collections.IEnumerable)memberValue))
                    {
                        i += 1;
                        if (element == null)
                            xElement.Add(new XElement("Item", new XAttribute("Type", UnmangleGenericName(memberType.Name.Substring(0, memberType.Name.Length - 2), memberType.GetGenericArguments())), new XAttribute("Value", "null")));
                        else
                            xElement.Add(new XElement("Item", new XAttribute("Type", UnmangleGenericName(memberType.Name.Substring(0, memberType.Name.Length - 2), memberType.GetGenericArguments())), element));
                    }
                    // Count includes null items; a three-element array holding one null gets
                    // Count="3".
                    xElement.SetAttributeValue("Count", i.ToString());
                }
                return;
            }

            if (memberType.GetInterface("IEnumerable") != null)
            {
                if (memberValue == null)
                    xElement.SetAttributeValue("Value", "null");
                else
                {
                    int i = 0;
                    foreach (object element in ((System.Collections.IEnumerable)memberValue))
                    {
                        i += 1;
                        if (element == null)
                        {
                            // A null element has no runtime type, so the declared type supplies
                            // one: string[] and List<string> both give String, and a non-generic
                            // collection gives Object.
                            Type itemType = memberType.GetElementType() ?? (memberType.IsGenericType && memberType.GenericTypeArguments.Length > 0 ? memberType.GenericTypeArguments[0] : typeof(object));
                            xElement.Add(new XElement("Item", new XAttribute("Type", itemType.Name), new XAttribute("Value", "null")));
                        }
                        else
                        {
                            Type elementType = element.GetType();
                            // Scalar elements keep their value as text. Other elements are
                            // serialized recursively, and only that call's child elements are
                            // kept, so the Item element replaces Serialize's type-named wrapper
                            // and its TypeCategory attribute.
                            if (elementType.IsPrimitive || elementType.Name.Equals("String") || elementType.Name.Equals("Decimal") || elementType.Name.Equals("DateTime") || elementType.Name.Equals("DateTimeOffset") ||
                                elementType.Name.Equals("TimeSpan") || elementType.Name.Equals("Guid") || elementType.Name.Equals("Enum") || ((elementType.BaseType != null) && elementType.BaseType.Name.Equals("Enum")))
                                xElement.Add(new XElement("Item", new XAttribute("Type", elementType.Name), element));
                            else if (elementType.IsGenericType)
                                xElement.Add(new XElement("Item", new XAttribute("Type", UnmangleGenericName(elementType.Name, elementType.GenericTypeArguments)), Serialize(element).Elements()));
                            else
                                xElement.Add(new XElement("Item", new XAttribute("Type", elementType.Name), Serialize(element).Elements()));
                        }
                    }
                    xElement.SetAttributeValue("Count", i.ToString());
                }
                return;
            }

            // A complex member gets the nested object's member elements placed directly under its
            // own element; the wrapper Serialize builds is dropped.
            if (memberValue == null)
                xElement.SetAttributeValue("Value", "null");
            else
                xElement.Add(Serialize(memberValue).Elements());
        }

        /// <summary>
        /// Cuts the name at the first backtick and appends "Of" plus each argument's Name, which
        /// stays mangled: List&lt;List&lt;int&gt;&gt; gives "ListOfList`1". A name without a
        /// backtick makes IndexOf return -1, so Substring throws; callers pass only generic or
        /// nullable-array names.
        /// </summary>
        private static string UnmangleGenericName(string mangledName, Type[] genericTypeArguments)
        {
            string unmangledName = mangledName.Substring(0, mangledName.IndexOf("`"));
            foreach (Type arg in genericTypeArguments)
                unmangledName += "Of" + arg.Name;
            return unmangledName;
        }
    }
}
