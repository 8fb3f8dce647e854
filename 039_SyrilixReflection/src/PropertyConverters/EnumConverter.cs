/*
 * Converts enum and nullable-enum properties to and from strings: the public type is always
 * string, and incoming values are turned back into the enum with Enum.Parse, which raises an error
 * listing the valid names on failure.
 */
using System;
using System.Linq;
using Syrilix.Common;

namespace Syrilix.Reflection.PropertyConverters
{
    internal class EnumConverter : IPropertyConverter
    {
        public Type GetPublicType(Type sourceType)
        {
            return typeof (string);
        }

        public bool CanConvertFromInternalType(Type type)
        {
            return type.IsEnum ||
                   GetNullableEnumType(type) != null;
        }

        /// <summary>
        /// Returns the enum type wrapped by Nullable&lt;T&gt;, or null for plain enums, other
        /// generic types and non-generic types.
        /// </summary>
        private static Type GetNullableEnumType(Type nullableType)
        {
            if (!nullableType.IsGenericType)
            {
                return null;
            }

            if (nullableType.GetGenericTypeDefinition() != typeof(Nullable<>))
            {
                return null;
            }

            var underlyingType = nullableType.GetGenericArguments().First();
            if (!underlyingType.IsEnum)
            {
                return null;
            }

            return underlyingType;
        }

        public object ConvertToInternal(Type type, object value)
        {
            var underlyingType = GetNullableEnumType(type);
            if (underlyingType != null)
            {
                // For a nullable enum, a null input stays null instead of becoming the enum's
                // default.
                if (value == null)
                {
                    return null;
                }

                type = underlyingType;
            }

            // For a non-nullable enum, null becomes type.GetDefaultValue() rather than a parse
            // error.
            if (value == null)
            {
                return type.GetDefaultValue();
            }

            try
            {
                return Enum.Parse(type, value.ToString());
            }
            catch (ArgumentException ex)
            {
                throw ErrorHandling.CreateException<ArgumentException>(ex, "The value '{0}' is not valid! Possible values are {1}.", value, Enum.GetNames(type).ToHumanReadable());
            }
        }

        public object ConvertToPublic(object value)
        {
            // Null maps to an empty string rather than null.
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }
    }
}
