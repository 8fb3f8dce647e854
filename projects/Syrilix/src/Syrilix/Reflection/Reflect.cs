/*
 * Reading walks the path one segment at a time, feeding each step the previous value. Writing
 * reads every segment but the last this way, then assigns the last one on what it reaches,
 * converting the value to the member's or dictionary's value type. Dictionaries and
 * NameValueCollections are checked before members, so a key wins over a same-named property such
 * as Count.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Syrilix.Reflection
{
    /// <summary>
    /// Reads and writes values along dotted paths such as "LastResponse.Headers.Location": each
    /// segment is a public property or field (names compared ignoring case), a dictionary key or a
    /// name of a header collection. A segment that cannot be found throws UnknownPropertyException.
    /// </summary>
    public static partial class Reflect
    {
        /// <summary>
        /// IgnoreCase lets "location" find Location; static members are never seen.
        /// </summary>
        private const BindingFlags MEMBER_FLAGS = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;

        public static object GetPropertyValue(object instance, string propertyPath)
        {
            var value = instance;
            // An empty path yields one empty segment, which is looked up like any other name.
            foreach (var segment in propertyPath.Split('.'))
            {
                value = GetMemberValue(value, segment, propertyPath);
            }

            return value;
        }

        public static void SetPropertyValue(object instance, string propertyPath, object value)
        {
            // For "A.B.C" the separator is 3, so the target is the value at "A.B" and the name is
            // "C"; with no dot it is -1, so the target is the instance and the name is the whole
            // path.
            var separator = propertyPath.LastIndexOf('.');
            var target = separator < 0 ? instance : GetPropertyValue(instance, propertyPath.Substring(0, separator));
            var name = propertyPath.Substring(separator + 1);

            if (target is IDictionary dictionary)
            {
                // An existing key found ignoring case is reused, so "location" overwrites
                // "Location" instead of adding a second entry.
                dictionary[FindKey(dictionary, name) ?? name] = ConvertTo(value, GetDictionaryValueType(dictionary));
                return;
            }

            if (target is NameValueCollection collection)
            {
                collection[name] = value?.ToString();
                return;
            }

            var type = target?.GetType() ?? throw new UnknownPropertyException($"Cannot set '{propertyPath}' on a null value.");
            var property = type.GetProperty(name, MEMBER_FLAGS);
            if (property != null && property.CanWrite)
            {
                property.SetValue(target, ConvertTo(value, property.PropertyType));
                return;
            }

            var field = type.GetField(name, MEMBER_FLAGS);
            if (field != null && !field.IsInitOnly)
            {
                field.SetValue(target, ConvertTo(value, field.FieldType));
                return;
            }

            throw new UnknownPropertyException($"'{type}' has no writable property '{name}' (path '{propertyPath}').");
        }

        private static object GetMemberValue(object instance, string name, string propertyPath)
        {
            if (instance == null)
            {
                throw new UnknownPropertyException($"The value before '{name}' in '{propertyPath}' is null.");
            }

            if (instance is IDictionary dictionary)
            {
                var key = FindKey(dictionary, name);
                if (key == null)
                {
                    throw new UnknownPropertyException($"The dictionary has no entry '{name}' (path '{propertyPath}').");
                }

                return dictionary[key];
            }

            if (instance is NameValueCollection collection)
            {
                // The indexer gives null both for an absent name and for a null value, so presence
                // is checked through AllKeys first.
                if (!collection.AllKeys.Any(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new UnknownPropertyException($"The collection has no entry '{name}' (path '{propertyPath}').");
                }

                return collection[name];
            }

            var type = instance.GetType();
            var property = type.GetProperty(name, MEMBER_FLAGS);
            // Indexed properties cannot be read without arguments, so they count as absent and a
            // field is tried.
            if (property != null && property.GetIndexParameters().Length == 0)
            {
                return property.GetValue(instance);
            }

            var field = type.GetField(name, MEMBER_FLAGS);
            if (field != null)
            {
                return field.GetValue(instance);
            }

            throw new UnknownPropertyException($"'{type}' has no property '{name}' (path '{propertyPath}').");
        }

        private static object FindKey(IDictionary dictionary, string name)
        {
            // The exact key wins; otherwise the first key, in enumeration order, whose text
            // matches ignoring case is taken.
            if (dictionary.Contains(name))
            {
                return name;
            }

            return dictionary.Keys.Cast<object>().FirstOrDefault(x => string.Equals(x?.ToString(), name, StringComparison.OrdinalIgnoreCase));
        }

        private static Type GetDictionaryValueType(IDictionary dictionary)
        {
            var generic = dictionary.GetType().GetInterfaces()
                .FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IDictionary<,>));
            // For a Dictionary<string,int> this is int; a non-generic Hashtable gets object, so
            // values are stored unconverted.
            return generic?.GetGenericArguments()[1] ?? typeof(object);
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            // Nullable<int> converts as int, so "5" becomes 5 for an int? member.
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string))
            {
                return value.ToString();
            }

            if (target.IsEnum)
            {
                // Names are matched ignoring case, and numeric text also parses.
                return Enum.Parse(target, value.ToString(), true);
            }

            // The invariant culture reads "1.5" as one and a half whatever the machine's culture.
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
