using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace TaldeTo.Devices
{
    /// <summary>
    /// Provides the foundation for a configuration
    /// that is managed via DFS Framework.
    /// </summary>
    public abstract class DeviceConfiguration
    {
        /// <summary>
        /// Holds one entry per exposed setting, filled by the derived constructor; the order of
        /// adding is the order the parameter lists are returned in.
        /// </summary>
        internal List<Property> Properties
        {
            get;
            private set;
        }

        /// <summary>
        /// Every parameter this configuration produces is stamped with this group, so all settings
        /// of one derived class share a single group.
        /// </summary>
        internal string DFS_GROUP
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a configuration.
        /// </summary>
        /// <param name="dfsGroup">The DFS group.</param>
        public DeviceConfiguration(string dfsGroup)
        {
            DFS_GROUP = dfsGroup;
            Properties = new List<Property>();
        }

        /// <summary>
        /// Retrieves the available properties in
        /// DFSParameter format.
        /// </summary>
        /// <returns>A collection of DFSParameters.</returns>
        public List<DFSParameter> GetDfsParameters()
        {
            // Lists every registered setting by name and index, whether or not it holds a value,
            // so the device can be asked for all of them.
            List<DFSParameter> parameters = new List<DFSParameter>();
            foreach (Property property in Properties)
            {
                parameters.Add(new DFSParameter()
                {
                    Name = property.Name,
                    Index = property.Index,
                    Group = DFS_GROUP
                });
            }
            return parameters;
        }

        /// <summary>
        /// Retrieves the available configurated properties as
        /// DFSParameter instances.
        /// </summary>
        /// <returns>A collection of DFSParameters.</returns>
        public List<DFSParameter> GetDfsParametersWithValues()
        {
            // Only settings that hold a value are returned, so unset ones are left out of what is
            // written to the device rather than sent as empty.
            List<DFSParameter> parameters = new List<DFSParameter>();
            string value;
            foreach (Property property in Properties)
            {
                // The getter closes over the instance it was built on, so no target is passed
                // here; it reads the current backing field each time.
                value = (string)property.Getter.DynamicInvoke();
                // Null is the "not configured" marker; an empty string is not null and would still
                // be sent.
                if (value != null)
                {
                    parameters.Add(new DFSParameter()
                    {
                        Name = property.Name,
                        Index = property.Index,
                        Group = DFS_GROUP,
                        Value = value
                    });
                }
            }
            return parameters;
        }

        /// <summary>
        /// Sets a property by using a DFSIndex reference.
        /// </summary>
        /// <param name="dfsIndex">The DFSIndex for the property.</param>
        /// <param name="value">The value of the property.</param>
        public void SetPropertyValue(string dfsIndex, string value)
        {
            // Index lookup is an exact, case-sensitive string match, so "01" does not find index
            // "1". Find returns null for an unknown index and the next line then throws.
            Property property = Properties.Find(x => x.Index.Equals(dfsIndex));
            // The setter runs the property's own validation, so a value that breaks its digit or
            // length rule surfaces here as an exception wrapped by DynamicInvoke.
            property.Setter.DynamicInvoke(this, value);
        }

        /// <summary>
        /// An empty string counts as all digits and passes, so length checks elsewhere must catch
        /// it. char.IsDigit also accepts Unicode decimal digits beyond 0 to 9.
        /// </summary>
        internal static bool IsAllDigits(string value)
        {
            foreach (char c in value)
            {
                if (!char.IsDigit(c)) return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a property name based on reflection.
        /// </summary>
        /// <typeparam name="T">Anonymous type.</typeparam>
        /// <param name="func">A lambda expression.</param>
        /// <returns>The property name.</returns>
        protected static string PropertyName<T>(Expression<Func<T>> func)
        {
            // Only works for a lambda that is a bare member access such as () => Prop; any other
            // body fails the cast.
            return ((MemberExpression)func.Body).Member.Name;
        }

        /// <summary>
        /// Builds a compiled property getter.
        /// </summary>
        /// <typeparam name="T">Anonymous type.</typeparam>
        /// <param name="func">A lambda expression.</param>
        /// <returns>The compiled getter called from a delegate. Null if property contains no value.</returns>
        protected static Func<string> BuildGetter<T>(Expression<Func<T>> func)
        {
            // The cast requires the lambda body to be of type string, so it only suits string
            // properties even though T is generic.
            return (Func<string>)Expression.Lambda(func.Body).Compile();
        }

        /// <summary>
        /// Builds a compiled property setter.
        /// </summary>
        /// <typeparam name="T">Anonymous type.</typeparam>
        /// <typeparam name="TPar">Anonymous parameter type.</typeparam>
        /// <param name="method">A set method.</param>
        /// <returns>The compiled setter called from a delegate.</returns>
        protected static Action<T, TPar> BuildSetter<T, TPar>(MethodInfo method)
        {
            // The compiled delegate takes the instance as its first argument, which lets one
            // setter serve any object of the declaring type.
            var instance = Expression.Parameter(method.DeclaringType, "o");
            var parameter = Expression.Parameter(method.GetParameters()[0].ParameterType);
            var call = Expression.Call(instance, method, parameter);
            var lambda = Expression.Lambda(call, instance, parameter);
            var compiled = lambda.Compile();
            // Wrapping in DynamicInvoke lets the typed Action accept a base-type instance; a wrong
            // runtime type fails only when called, not when built.
            return (o, p) => compiled.DynamicInvoke(o, p);
        }

        /// <summary>
        /// The setter of a string property, as BuildSetter&lt;DeviceConfiguration, string&gt;.
        /// </summary>
        protected static Action<DeviceConfiguration, string> BuildSetter(MethodInfo method)
        {
            return BuildSetter<DeviceConfiguration, string>(method);
        }

        /// <summary>
        /// Links a device parameter index to the name, getter and setter of one property.
        /// </summary>
        internal class Property
        {
            internal string Name;
            internal string Index;
            internal Func<string> Getter;
            internal Action<DeviceConfiguration, string> Setter;
        }
    }
}
