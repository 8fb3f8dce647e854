/*
 * Contract for mapping a property's internal type and values to a public type and back.
 */
using System;

namespace Syrilix.Reflection.PropertyConverters
{
    public interface IPropertyConverter
    {
        Type GetPublicType(Type sourceType);
        bool CanConvertFromInternalType(Type sourceType);
        object ConvertToInternal(Type type, object value);
        object ConvertToPublic(object value);
    }
}
