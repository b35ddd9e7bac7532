/*
 * Reads and writes HTTP bodies as a custom XML format. Each element carries a Type attribute, plus
 * GenericTypeArguments for generic types, Count for arrays and lists, and Value="null" for nulls.
 * On write, Serialize walks an object's public fields and properties by reflection, and
 * SerializeSetValue turns each member into text, Item children or nested elements. On read,
 * Deserialize creates the requested type and fills matching members; GetValue dispatches on the
 * Type attribute either to BuiltInTypeValue or back into Deserialize. Names are resolved by
 * GetTypeFromName from the strings TypeName produces, so both sides must agree on that naming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Xml.Linq;
using System.IO;
using System.Xml.Serialization;
using System.Reflection;
using System.Globalization;
using System.Collections;

namespace NorlaZa
{
    public class TaldeToReplyFormatter : BufferedMediaTypeFormatter
    {
        /// <summary>
        /// Maps a type's short Name, without namespace (e.g. "DeviceCaps"), to the first type found
        /// with that name. The static constructor fills it once, and after that it is only read.
        /// </summary>
        private static Dictionary<string, Type> _types = new Dictionary<string, Type>();

        /// <summary>
        /// Runs once before first use, so assemblies loaded after that point never enter the map.
        /// Assemblies whose full name starts with system, microsoft., mscorlib or vshost32 (in any
        /// case) are skipped; framework types are found later through Type.GetType instead. When
        /// two types share a short name, the first one seen is kept and the rest are ignored.
        /// </summary>
        static TaldeToReplyFormatter()
        {
            _types = new Dictionary<string, Type>();

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (!assembly.FullName.StartsWith("system.", StringComparison.CurrentCultureIgnoreCase)
                    && !assembly.FullName.StartsWith("system", StringComparison.CurrentCultureIgnoreCase)
                    && !assembly.FullName.StartsWith("microsoft.", StringComparison.CurrentCultureIgnoreCase)
                    && !assembly.FullName.StartsWith("mscorlib", StringComparison.CurrentCultureIgnoreCase)
                    && !assembly.FullName.StartsWith("vshost32", StringComparison.CurrentCultureIgnoreCase))
                    foreach (var type in assembly.GetTypes())
                        if (!_types.ContainsKey(type.Name))
                            _types.Add(type.Name, type);
        }

        public TaldeToReplyFormatter()
        {
            // These media types decide which requests and responses the HTTP pipeline hands to
            // this formatter; both use the same XML layout.
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("application/x-TaldeTo-Reply"));
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("text/xml"));
        }

        //can deserialize all type
        public override bool CanReadType(Type type)
        {
            return true;
        }

        //can serialize all type
        public override bool CanWriteType(Type type)
        {
            return true;
        }

        //deserialization
        public override object ReadFromStream(Type type, Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
            // Reads the whole body into memory first, because XElement.Parse needs the complete
            // text. Malformed XML makes Parse throw, and the exception leaves this method.
            string xml = null;
            using (StreamReader srReader = new StreamReader(readStream))
            {
                xml = srReader.ReadToEnd();
            }

            XElement root = XElement.Parse(xml);

            // The requested parameter type drives the build, and the XML only has to agree with
            // it.
            return this.Deserialize(type, root);
        }

        //serialization
        public override void WriteToStream(Type type, object value, Stream writeStream, HttpContent content)
        {
            // Serialize names the root element after the runtime type of value, not after the
            // declared type passed in.
            XElement xml = this.Serialize(value);

            using (StreamWriter swWriter = new StreamWriter(writeStream))
            {
                // DisableFormatting writes the tree without indentation or line breaks, so no
                // whitespace is added around text values.
                swWriter.Write(xml.ToString(SaveOptions.DisableFormatting));
            }
        }

        /// <summary>
        /// Builds an instance of rootType from root and returns it. Arrays, IList and IDictionary
        /// types are rebuilt from Item children. Any other type is created first and then filled
        /// member by member from children whose names match public fields or properties. Nested
        /// values go through GetValue, which may call back into this method.
        /// </summary>
        public object Deserialize(Type rootType, XElement root)
        {
            bool typeIsArray = false;
            bool typeIsList = false;
            bool typeIsIDictionary = false;
            // The System.Array test covers the call GetValue makes for nullable arrays, where only
            // typeof(Array) is known; typeof(Array) itself has IsArray false. Arrays also
            // implement IList, so typeIsList is true for them too, which is why every later test
            // checks typeIsArray first.
            if (rootType.FullName.Equals("System.Array") || rootType.IsArray)
            {
                typeIsArray = true;
            }
            if (rootType.GetInterface("IList") != null)
            {
                typeIsList = true;
            }
            if (rootType.GetInterface("IDictionary") != null)
            {
                typeIsIDictionary = true;
            }

            object rootObject = null;

            MemberInfo[] members = null;

            IEnumerable<XElement> xChildren = root.Elements();

            if (typeIsArray || typeIsList || typeIsIDictionary)
            {
                //Array or List or IDictionary field, e.g. int[], List<int>, int relationships[ ], IList<string>, Dictionary<string, string>

                string rootTypeName;
                string[] genericTypeArguments;
                bool rootIsNull;

                // For a collection, the root's own Type attribute names what to build: the element
                // type plus "[]" for arrays, or the collection type itself for lists and
                // dictionaries.
                GetAttributeValues(root, out rootIsNull, out rootTypeName, out genericTypeArguments);  


                if (typeIsArray)
                {
                    // Drops the trailing "[]": "System.Int32[]" becomes "System.Int32", and
                    // "System.Nullable`1[]" becomes "System.Nullable`1".
                    rootTypeName = rootTypeName.Substring(0, rootTypeName.Length - 2);
                }
                else
                {
                    rootTypeName = rootTypeName.Substring(0, rootTypeName.Length);
                }

                Type elementType = GetTypeFromName(rootTypeName);

                // An open definition is closed with the GenericTypeArguments names: List`1 with
                // "System.Int32" becomes List<int>, and for a nullable array Nullable`1 becomes
                // Nullable<int>.
                if (elementType.IsGenericType && !elementType.IsConstructedGenericType)
                {
                    //generic type
                    Type[] types = new Type[genericTypeArguments.Length];
                    for (int i = 0; i < genericTypeArguments.Length; i++)
                    {
                        string genericTypeArgumentName = genericTypeArguments[i];
                        types[i] = GetTypeFromName(genericTypeArgumentName);
                    }
                    elementType = elementType.MakeGenericType(types);
                } 

                // Rejects XML whose type does not fit the request; for example, asking for int[]
                // while the XML says "System.String[]" throws. For the typeof(Array) request
                // IsArray is false, so the element type is not checked there.
                if (typeIsArray ? (rootType.IsArray && !rootType.GetElementType().IsAssignableFrom(elementType)) : !rootType.IsAssignableFrom(elementType))
                {
                    throw (new InvalidOperationException());
                }

                if (typeIsArray)
                {
                    // Arrays are sized from the Count attribute that SerializeSetValue writes; if
                    // it is absent, Attribute returns null and reading Value throws. Lists and
                    // dictionaries instead grow as items are added.
                    int arrayCount = int.Parse(root.Attribute("Count").Value);
                    rootObject = Array.CreateInstance(elementType, arrayCount);
                    
                }
                else
                {
                    // Lists and dictionaries need a public parameterless constructor here.
                    rootObject = Activator.CreateInstance(elementType);
                }

                int index = 0;
                
                foreach (XElement xchild in xChildren)
                {
                    // Each Item carries its own type, so a list declared with object elements can
                    // hold items of different simple types.
                    GetAttributeValues(xchild, out rootIsNull, out rootTypeName, out genericTypeArguments);
                    if (typeIsArray || typeIsList)
                    {
                        object value = null;

                        if (!rootIsNull)
                        {
                            // The expected type limits what GetValue may build: the array's
                            // element type, a generic list's first type argument, or object for a
                            // non-generic list.
                            value = GetValue(xchild, rootTypeName, genericTypeArguments, typeIsArray ? elementType : (elementType.IsGenericType ? elementType.GetGenericArguments()[0] : typeof(object)));
                        }                       

                        if (typeIsArray)
                        {
                            ((Array)rootObject).SetValue(value, index++);
                        }
                        else if (typeIsList)
                        {
                            ((IList)rootObject).Add(value);
                        }
                    }
                    else
                    {//typeIsIDictionary
                        XElement ElementKey = null;
                        XElement ElementValue = null;

                        // Each dictionary entry is an Item holding Key and Value children, which
                        // is what serializing a KeyValuePair produces from its public Key and
                        // Value properties. Keys are checked against the dictionary's first type
                        // argument and values against its second. IDictionary.Add throws when two
                        // entries carry the same key.
                        ElementKey = xchild.Element("Key");
                        rootTypeName = ElementKey.Attribute("Type").Value;
                        object key = GetValue(ElementKey, rootTypeName, null, elementType.IsGenericType ? elementType.GetGenericArguments()[0] : typeof(object));

                        ElementValue = xchild.Element("Value");
                        rootTypeName = ElementValue.Attribute("Type").Value;
                        object value = GetValue(ElementValue, rootTypeName, null, elementType.IsGenericType ? elementType.GetGenericArguments()[1] : typeof(object));

                        ((IDictionary)rootObject).Add(key, value);
                    }
                }
                return rootObject;
            }
            else
            {
                // Non-generic and closed generic types are built through their parameterless
                // constructor, so any value preset there stays when the XML omits that member.
                if (!rootType.IsGenericType || (rootType.IsGenericType && rootType.IsConstructedGenericType))
                {
                    //non-generic type
                    //nullable type, number, string, bool, char, enum, complex type, poco...etc

                    rootObject = Activator.CreateInstance(rootType);
                }
                else
                {
                    //open generic type, e.g. List<T>, Dictionary<K, V> ...etc

                    string[] genericTypeArgumentTypeNames = GetGenericArgumentTypeNames(root);
                    // An open generic request is closed with the names in the root's
                    // GenericTypeArguments attribute.
                    Type[] types = new Type[genericTypeArgumentTypeNames.Length];
                    for (int i = 0; i < genericTypeArgumentTypeNames.Length; i++)
                    {
                        string genericTypeArgumentName = genericTypeArgumentTypeNames[i];
                        types[i] = GetTypeFromName(genericTypeArgumentName);
                    }

                    rootObject = Activator.CreateInstance(rootType.MakeGenericType(types));
                }

                // Static members are included, so an element naming a public static field or
                // property sets it on the type itself.
                members = rootType.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);

                foreach (XElement xchild in xChildren)
                {
                    // Children are matched to members by exact, case-sensitive name. A child with
                    // no matching member is ignored, and a member with no child keeps its
                    // constructed value.
                    for (int i = 0; i < members.Length; i++)
                    {
                        if (members[i].Name.Equals(xchild.Name.LocalName))
                        {
                            string rootTypeName;
                            string[] genericTypeArguments;
                            bool rootIsNull;

                            // A Value attribute on the child means null, so the member is set to
                            // null without reading its text.
                            GetAttributeValues(xchild, out rootIsNull, out rootTypeName, out genericTypeArguments);

                            object value = null;

                            if (!rootIsNull)
                            {
                                // The member's declared type becomes the expected type, so the XML
                                // can only put that type or a subtype into it.
                                value = GetValue(xchild, rootTypeName, genericTypeArguments, (members[i] as FieldInfo)?.FieldType ?? (members[i] as PropertyInfo)?.PropertyType);
                            }

                            if ((members[i]) is FieldInfo)
                            {
                                ((FieldInfo)(members[i])).SetValue(rootObject, value);
                                // The first member with the matching name is used, and the break
                                // ends the search for this child.
                                break;
                            }
                            else if ((members[i]) is PropertyInfo)
                            {
                                // A get-only property is skipped after its value has been built,
                                // so it keeps whatever the constructor gave it.
                                if (((PropertyInfo)(members[i])).CanWrite)
                                {
                                    ((PropertyInfo)(members[i])).SetValue(rootObject, value);
                                }
                                break;
                            }
                            else
                            {
                                // A method, event or nested type sharing the name ends the search
                                // without setting anything.
                                break;
                            }
                        }
                    }                  
                }
                return rootObject;
            }
        }

        private object GetValue(XElement element, string typeName, string[] genericTypeArgument, Type expectedType)
        {
            // Turns one element into a value according to its Type name. Simple built-in names are
            // parsed from the text, and nullable values are parsed as their underlying type. Every
            // other name must resolve to a type that fits expectedType before it is deserialized
            // recursively.
            switch (typeName)
            {
                //built-in data types
                case "System.Char":
                case "System.String":
                case "System.Byte":
                case "System.SByte":
                case "System.Int16":
                case "System.UInt16":
                case "System.Int32":
                case "System.UInt32":
                case "System.Int64":
                case "System.UInt64":
                case "System.Single":
                case "System.Double":
                case "System.Decimal":
                case "System.Boolean":
                case "System.DateTime":
                case "System.DateTimeOffset":
                case "System.TimeSpan":
                case "System.Guid":
                case "Enum":
                    return this.BuiltInTypeValue(typeName, element.Value);
                //nullable built-in data types 
                case "System.Nullable`1":
                    {
                        Activator.CreateInstance(this.GetTypeFromName("System.Nullable`1").MakeGenericType(new[] { this.GetTypeFromName(genericTypeArgument[0]) }));
                        // Parses the text as the type named in GenericTypeArguments: Type
                        // "System.Nullable`1", arguments "System.Int32" and text "7" give a boxed
                        // 7. A null nullable never reaches this line, because its Value attribute
                        // is caught by the caller.
                        return this.BuiltInTypeValue(genericTypeArgument[0], element.Value);
                    }

                case "System.Nullable`1[]":
                    {
                        // Nullable arrays go back through Deserialize with typeof(Array), which
                        // reads the element type and Count from this element and builds, for
                        // example, an int?[] whose Items are then parsed by the case above.
                        return Deserialize(typeof(Array), element);
                    }
                //collection or complex data type: only the expected type or one derived from it is built
                default:
                    {
                        Type type = this.GetTypeFromName(typeName);
                        // A matching open definition is replaced by the expected closed type. For
                        // example, Type "System.Collections.Generic.List`1" on a List<string>
                        // member yields List<string>, so no argument names are needed.
                        if (type != null && type.IsGenericTypeDefinition && expectedType != null && expectedType.IsGenericType && expectedType.GetGenericTypeDefinition() == type)
                        {
                            type = expectedType;
                        }
                        if (type == null || expectedType == null || !expectedType.IsAssignableFrom(type))
                        {
                            throw (new InvalidOperationException());
                        }
                        if (type.IsEnum)
                        {
                            // Enum values are parsed from the element text with Enum.Parse.
                            return Enum.Parse(type, element.Value);
                        }
                        return this.Deserialize(type, element);
                    }
            }
        }

        private void GetAttributeValues(XElement element, out bool isNull, out string typeName, out string[] genericTypeArgument)
        {
            // All three outputs are reset first, so a missing attribute never carries over a value
            // from a previous call. Other attributes, such as Count, are ignored.
            isNull = false;
            typeName = null;
            genericTypeArgument = null;

            IEnumerator<XAttribute> attributes = (from a in element.Attributes() select a).GetEnumerator();

            while (attributes.MoveNext())
            {
                XAttribute a = attributes.Current;
                switch (attributes.Current.Name.LocalName)
                {
                    case "Type":
                        typeName = a.Value;
                        break;
                    case "Value":
                        // Only presence counts here: any Value attribute marks the element as
                        // null, whatever its content.
                        isNull = true;
                        break;
                    case "GenericTypeArguments":
                        // The list is split at each comma, giving one name per type parameter in
                        // declaration order.
                        genericTypeArgument = a.Value.Split(',');
                        break;
                }
            }
        }

        //get the value of build-in data types
        private object BuiltInTypeValue(string typeName, string stringValue)
        {
            // Single, Double, Decimal and DateTime are parsed with the invariant culture, matching
            // the culture-independent text that XElement.SetValue writes for them. The integer
            // types use the parse overloads without a format provider.
            switch (typeName)
            {
                case "System.Char":
                    return Char.Parse(stringValue);
                case "System.String":
                    return stringValue;
                case "System.Byte":
                    return Byte.Parse(stringValue);
                case "System.SByte":
                    return SByte.Parse(stringValue);
                case "System.Int16":
                    return Int16.Parse(stringValue);
                case "System.UInt16":
                    return UInt16.Parse(stringValue);
                case "System.Int32":
                    return Int32.Parse(stringValue);
                case "System.UInt32":
                    return UInt32.Parse(stringValue);
                case "System.Int64":
                    return Int64.Parse(stringValue);
                case "System.UInt64":
                    return UInt64.Parse(stringValue);
                case "System.Single":
                    return Single.Parse(stringValue, System.Globalization.CultureInfo.InvariantCulture);
                case "System.Double":
                    return Double.Parse(stringValue, System.Globalization.CultureInfo.InvariantCulture);
                case "System.Decimal":
                    return Decimal.Parse(stringValue, System.Globalization.CultureInfo.InvariantCulture);
                case "System.Boolean":
                    // Boolean.Parse accepts the "true" and "false" that XElement.SetValue writes.
                    return Boolean.Parse(stringValue);
                case "System.DateTime":
                    return DateTime.Parse(stringValue, System.Globalization.CultureInfo.InvariantCulture);
                case "System.DateTimeOffset":
                    return DateTimeOffset.Parse(stringValue);
                case "System.TimeSpan":
                    // TimeSpan is read as an XML duration, the same form XElement.SetValue writes;
                    // 90 minutes is stored as "PT1H30M".
                    return System.Xml.XmlConvert.ToTimeSpan(stringValue);
                case "System.Guid":
                    return Guid.Parse(stringValue);
                case "Enum":
                    return Enum.Parse(this.GetTypeFromName(typeName), stringValue);
                default:
                    {
                        // Any name not listed above is rejected.
                        throw (new InvalidOperationException());
                    }
            }
        }

        private Type GetTypeFromName(string typeName)
        {
            // Looks up the part after the last dot in the short-name map first, so
            // "NorlaZa.DeviceCapabilitiesReply" and "DeviceCapabilitiesReply" both try
            // "DeviceCapabilitiesReply". As a result, a non-framework type with the same short
            // name takes precedence over the framework type. Only if that lookup fails and the
            // name contains no comma does the method fall back to Type.GetType with the full name,
            // which finds framework types such as "System.Collections.Generic.List`1". An
            // unresolved name returns null.
            int lastNameSeperatorsIndex = typeName.LastIndexOf('.') + 1;
            string shortTypeName = typeName.Substring(lastNameSeperatorsIndex);
            Type type = null;
            if (!_types.TryGetValue(shortTypeName, out type) && typeName.IndexOf(',') < 0)
            {
                type = System.Type.GetType(typeName);
            }

            return type;
        }

        private string[] GetGenericArgumentTypeNames(XElement xElement)
        {
            // Returns null when the element has no GenericTypeArguments attribute.
            XAttribute attribute = xElement.Attribute("GenericTypeArguments");

            if (attribute == null)
            {
                return null;
            }

            return attribute.Value.Split(',');
        }

        //serialize
        public XElement Serialize(object obj)
        {
            // obj must not be null, because its runtime type names the element and drives the
            // member walk.
            Type type = obj.GetType();

            XElement root = null;
            root = new XElement(this.ElementName(type));


            // The Type attribute tells the reader which type to build at this level.
            root.SetAttributeValue("Type", this.TypeName(type));
            
            if (type.IsGenericType)
            {
                root.SetAttributeValue("GenericTypeArguments", this.GenericArgumentTypeName(type.GenericTypeArguments));
            }

            // Collections become a root holding only Item children, with no member elements.
            if (type.GetInterface("IEnumerable") != null && !type.Name.Equals("String"))
            {//string is IEnumerable
                SerializeSetValue(root, type, obj);
                return root;
            }
            else
            {
                //POCO & XML
                MemberInfo[] members = type.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);

                XElement xChild = null;

                // Each public field and property, static or instance, becomes a child element
                // named after it, with a Type attribute and its value; other member kinds are
                // passed over.
                foreach (MemberInfo member in members)
                {
                    switch (member.MemberType)
                    {
                        case MemberTypes.Field:
                            if (((FieldInfo)member).GetCustomAttribute<System.Runtime.CompilerServices.CompilerGeneratedAttribute>() != null)
                            {//ignore field for auto-property backing
                                continue;
                            }

                            //field 
                            //int x, int relationships[ ], List<int>, IList<int>, Dictionary<string, string> ... etc  
                            xChild = new XElement(((FieldInfo)member).Name);
                            // TypeName cuts Nullable<int>[] at its first bracket to
                            // "System.Nullable`1" and loses the array marker, so "[]" is appended
                            // here. The reader's GetValue recognizes "System.Nullable`1[]", and
                            // the arguments come from the element type.
                            if (((FieldInfo)member).FieldType.Name.Equals("Nullable`1[]"))
                            {
                                xChild.SetAttributeValue("Type", this.TypeName(((FieldInfo)member).FieldType) + "[]");
                                xChild.SetAttributeValue("GenericTypeArguments", this.GenericArgumentTypeName(((FieldInfo)member).FieldType.GetElementType().GenericTypeArguments));
                            }else if (((FieldInfo)member).FieldType.IsGenericType)
                            {
                                xChild.SetAttributeValue("Type", this.TypeName(((FieldInfo)member).FieldType));
                                xChild.SetAttributeValue("GenericTypeArguments", this.GenericArgumentTypeName(((FieldInfo)member).FieldType.GenericTypeArguments));
                            }
                            else
                            {
                                xChild.SetAttributeValue("Type", this.TypeName(((FieldInfo)member).FieldType));
                            }
                            // The declared field type, not the runtime type of the value, selects
                            // the encoding in SerializeSetValue.
                            SerializeSetValue(xChild, ((FieldInfo)member).FieldType, ((FieldInfo)member).GetValue(obj));

                            root.Add(xChild);
                            break;

                        case MemberTypes.Property:
                            //property 
                            //int x, int[ ], List<int>, IList<int>, Dictionary<string, string> ...etc                        
                            xChild = new XElement(((PropertyInfo)member).Name);
                            if (((PropertyInfo)member).PropertyType.Name.Equals("Nullable`1[]"))
                            {
                                xChild.SetAttributeValue("Type", this.TypeName(((PropertyInfo)member).PropertyType) + "[]");
                                xChild.SetAttributeValue("GenericTypeArguments", this.GenericArgumentTypeName(((PropertyInfo)member).PropertyType.GetElementType().GenericTypeArguments));
                            }
                            else if (((PropertyInfo)member).PropertyType.IsGenericType)
                            {
                                xChild.SetAttributeValue("Type", this.TypeName(((PropertyInfo)member).PropertyType));
                                xChild.SetAttributeValue("GenericTypeArguments", this.GenericArgumentTypeName(((PropertyInfo)member).PropertyType.GenericTypeArguments));
                            }
                            else
                            {
                                xChild.SetAttributeValue("Type", this.TypeName(((PropertyInfo)member).PropertyType));
                            }
                            // Properties are read through their getters, so computed properties
                            // such as the DeviceCaps views are written out as well.
                            SerializeSetValue(xChild, ((PropertyInfo)member).PropertyType, ((PropertyInfo)member).GetValue(obj));

                            root.Add(xChild);
                            break;

                        default:
                            break;
                    }
                }
                return root;
            }
        }

        //serialize a member xml
        private void SerializeSetValue(XElement xElement, Type memberType, object memberValue)
        {
            // Writes memberValue into xElement, choosing the encoding from the declared
            // memberType: text for simple types, Item children for collections, nested member
            // elements for complex objects, and a Value="null" attribute for null. Nullable arrays
            // must be caught before the general IEnumerable branch, which would type their items
            // differently.
            Type memberValueType = (memberValue == null ? null : memberValue.GetType());
            // Enums are detected by their base type being Enum.
            if ((memberType.IsPrimitive == true) ||
                    (memberType.Name.Equals("String")) ||
                    (memberType.Name.Equals("Decimal")) ||
                    (memberType.Name.Equals("DateTime")) ||
                    (memberType.Name.Equals("DateTimeOffset")) ||
                    (memberType.Name.Equals("TimeSpan")) ||
                    (memberType.Name.Equals("Guid")) ||
                    (memberType.Name.Equals("Enum")) ||
                    ((memberType.BaseType != null) && (memberType.BaseType.Name.Equals("Enum"))))
            {
                //non-nullable primitive & build-in data type
                if (memberValue == null)
                {
                    // Reached only by declared types that can hold null at this point, such as
                    // string.
                    xElement.SetAttributeValue("Value", "null");
                } else
                {
                    xElement.SetValue(memberValue);
                }
            }
            else if (memberValueType != null && memberType.Name.Equals("Object") &&
                        ((memberValueType.IsPrimitive == true) ||
                        (memberValueType.Name.Equals("String")) ||
                        (memberValueType.Name.Equals("Decimal")) ||
                        (memberValueType.Name.Equals("DateTime")) ||
                        (memberValueType.Name.Equals("DateTimeOffset")) ||
                        (memberValueType.Name.Equals("TimeSpan")) ||
                        (memberValueType.Name.Equals("Guid")) ||
                        (memberValueType.Name.Equals("Enum")) ||
                        ((memberValueType.BaseType != null) && (memberValueType.BaseType.Name.Equals("Enum")))))
            {
                //object type
                xElement.SetAttributeValue("Type", this.TypeName(memberValueType));
                // A member declared as object gets its Type attribute overwritten with the runtime
                // type; an object field holding 5 becomes Type "System.Int32", so the reader
                // parses a number instead of building a bare object.
                xElement.SetValue(memberValue);
            }
            else if (memberType.Name.Equals("Nullable`1"))
            {
                //nullable type
                if (memberValue == null)
                {
                    xElement.SetAttributeValue("Value", "null");
                }
                else
                {
                    // A non-null nullable arrives boxed as its underlying value, so it is written
                    // just like that value.
                    xElement.SetValue(memberValue);
                }
            }
            else if (memberType.Name.Equals("Nullable`1[]"))
            {
                //nullable type
                if (memberValue == null)
                {
                    xElement.SetAttributeValue("Value", "null");
                }
                else
                {
                    int count = 0;
                    foreach (object element in (IEnumerable)memberValue)
                    {
                        count++;
                        if (element == null)
                        {
                            // Items are typed "System.Nullable`1", because TypeName drops the
                            // array part, and carry the element's type argument, which the
                            // reader's Nullable`1 case parses. Null entries keep their slot
                            // through the Value marker, so indexes stay aligned.
                            xElement.Add(new XElement("Item", new XAttribute("Type", this.TypeName(memberType)),
                                                              new XAttribute("GenericTypeArguments", this.GenericArgumentTypeName(memberType.GetElementType().GetGenericArguments())),
                                                              new XAttribute("Value", "null")));
                        }
                        else
                        {
                            xElement.Add(new XElement("Item", new XAttribute("Type", this.TypeName(memberType)),
                                                              new XAttribute("GenericTypeArguments", this.GenericArgumentTypeName(memberType.GetElementType().GetGenericArguments())),
                                                              element));
                        }
                    }
                    // Count is written after the loop because the items are counted as they are
                    // enumerated; the reader sizes the array from it.
                    xElement.SetAttributeValue("Count", count.ToString());
                }
            }
            else if (memberType.GetInterface("IEnumerable") != null)
            {//nullable built-in data types are handled before this step
                //IList, IList<string>, List, List<int>...etc
                //Dictionary<string, string> ...etc

                if (memberValue == null)
                {
                    xElement.SetAttributeValue("Value", "null");
                }
                else
                {
                    int count = 0;

                    foreach (object element in (IEnumerable)memberValue)
                    {
                        count++;
                        if (element == null)
                        {
                            // With no runtime value to inspect, a null entry is typed from the
                            // array element type, or as System.Object for lists and dictionaries,
                            // where GetElementType returns null.
                            xElement.Add(new XElement("Item", new XAttribute("Type", this.TypeName(memberType.GetElementType() ?? typeof(object))),
                                                              new XAttribute("Value", "null")));
                        }
                        else
                        {
                            // Each entry is typed by its runtime type. Simple values are written
                            // as text. Generic entries, such as a dictionary's KeyValuePair items,
                            // also get their type arguments and the child elements of their own
                            // serialization, e.g. Key and Value.
                            Type elementType = element.GetType();
                            if ((elementType.IsPrimitive == true) ||
                                (elementType.Name.Equals("String")) ||
                                (elementType.Name.Equals("Decimal")) ||
                                (elementType.Name.Equals("DateTime")) ||
                                (elementType.Name.Equals("DateTimeOffset")) ||
                                (elementType.Name.Equals("TimeSpan")) ||
                                (elementType.Name.Equals("Guid")) ||
                                (elementType.Name.Equals("Enum")) ||
                                ((elementType.BaseType != null) && (elementType.BaseType.Name.Equals("Enum"))))
                            {
                                //primitive, nullable, string, enum
                                xElement.Add(new XElement("Item",
                                                          new XAttribute("Type", this.TypeName(elementType)),
                                                          element));
                            }
                            else if (elementType.IsGenericType)
                            {
                                //generic collection
                                xElement.Add(new XElement("Item",
                                                          new XAttribute("Type", this.TypeName(elementType)),
                                                          new XAttribute("GenericTypeArguments", this.GenericArgumentTypeName(elementType.GenericTypeArguments)),
                                                          this.Serialize(element).Elements()));
                            }
                            else
                            {
                                // Serialize(element) builds a full element, but only its children
                                // are kept, so the Item itself stands in as that object's root.
                                xElement.Add(new XElement("Item",
                                                          new XAttribute("Type", this.TypeName(elementType)),
                                                          this.Serialize(element).Elements()));
                            }
                        }
                    }
                    // Count is written for lists and dictionaries too, although only arrays need
                    // it when reading.
                    xElement.SetAttributeValue("Count", count.ToString());
                }
            }
            else
            {
                //complex type
                if (memberValue == null)
                {
                    xElement.SetAttributeValue("Value", "null");
                }
                else
                {
                    // The nested object's own root element is dropped, and its member elements are
                    // added directly under this member's element.
                    XElement xChild = this.Serialize(memberValue);
                    xElement.Add(xChild.Elements());
                }
            }
        }

        //return the tag name of type. 
        //here we strip the `x from the name for open and closed generic type, e.g. List`1 => List; Dictionary`2 => Dictionary; Nullable`1 => Nullable;
        private string ElementName(Type type)
        {
            int index = -1;

            if ((index = type.Name.IndexOf("`")) > -1)
            {
                return type.Name.Substring(0, index);
            }

            return type.Name;
        }

        //built-in type => full name, other type => short name
        //generic type  => name cut before the type argument list
        private string TypeName(Type type)
        {
            string typeName = null;
            
            // A full name starting with "System." keeps its namespace so Type.GetType can find it,
            // while other types use their bare Name, which is resolved through the short-name map.
            // List<int>, with full name "System.Collections.Generic.List`1[[System.Int32, ...]]",
            // is cut at the first bracket to "System.Collections.Generic.List`1". A non-generic
            // array such as int[] keeps "System.Int32[]" intact.
            if (type.FullName.StartsWith("System."))
            {
                //build-in type
                typeName = type.FullName;
            }
            else
            {
                typeName = type.Name;
            }

            if (typeName.IndexOf("`") > -1)
            {//generic type
                int index = -1;
                if ((index = typeName.IndexOf("[")) > -1)
                {
                    typeName = typeName.Substring(0, index);
                }
            }
            return typeName;
        } 


        /// <summary>
        /// Joins the TypeName of each argument with ", ", so Dictionary&lt;string, int&gt; gives
        /// "System.String, System.Int32". An empty array yields null, which leaves the attribute
        /// absent.
        /// </summary>
        private string GenericArgumentTypeName(Type[] genericTypeArgument)
        {
            string arguments = null;
            foreach (Type type in genericTypeArgument)
            {
                arguments += (arguments == null ? "" : ", ") + this.TypeName(type);
            }
            return arguments;
        }
    }
}
