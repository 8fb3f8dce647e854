/*
 * Converts enum and nullable-enum properties to and from a string public form: incoming values are
 * parsed from their text with Enum.Parse, and outgoing values are exposed through ToString.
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
            return typeof(string);
        }

        public bool CanConvertFromInternalType(Type type)
        {
            return type.IsEnum || GetNullableEnumType(type) != null;
        }

        private static Type GetNullableEnumType(Type nullableType)
        {
            // Returns the enum type wrapped in Nullable<T>, or null otherwise; for example int?
            // yields null because int is not an enum.
            if (!nullableType.IsGenericType) return null;
            if (nullableType.GetGenericTypeDefinition() != typeof(Nullable<>)) return null;
            var type = nullableType.GetGenericArguments().First();
            if (!type.IsEnum) return null;
            return type;
        }

        public object ConvertToInternal(Type type, object value)
        {
            var nullable = GetNullableEnumType(type);
            if (nullable != null)
            {
                // For a nullable enum, a null input stays null instead of becoming the enum's
                // default member.
                if (value == null) return null;
                type = nullable;
            }

            // Only a non-nullable enum reaches here with null, which then falls back to the type's
            // default value.
            if (value == null) return type.GetDefaultValue();

            try
            {
                return Enum.Parse(type, value.ToString());
            }
            catch (ArgumentException e)
            {
                // A failed parse is rethrown as an ArgumentException that lists the enum's member
                // names.
                throw ErrorHandling.CreateException<ArgumentException>(e, "The value '{0}' is not valid! Possible values are {1}.", value, Enum.GetNames(type).ToHumanReadable());
            }
        }

        public object ConvertToPublic(object value)
        {
            // Null becomes an empty string rather than null.
            return value == null
                ? string.Empty
                : value.ToString();
        }
    }
}
