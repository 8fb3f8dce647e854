/*
 * Passes values through unchanged in both directions, keeping the source type as the public type,
 * for the leaf types given at construction and for any value type.
 */
using System;
using System.Linq;

namespace Syrilix.Reflection.PropertyConverters
{
    internal class LeafConverter : IPropertyConverter
    {
        private readonly Type[] _leafTypes;

        public LeafConverter(params Type[] leafTypes)
        {
            _leafTypes = leafTypes;
        }

        public Type GetPublicType(Type sourceType)
        {
            return sourceType;
        }

        public bool CanConvertFromInternalType(Type type)
        {
            // Every value type matches whatever the list holds, so the list only decides for
            // reference types.
            return _leafTypes.Contains(type) || type.IsValueType;
        }

        public object ConvertToInternal(Type type, object value)
        {
            return value;
        }

        public object ConvertToPublic(object value)
        {
            return value;
        }
    }
}
