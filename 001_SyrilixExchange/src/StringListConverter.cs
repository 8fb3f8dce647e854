/*
 * Converts between EWS StringList properties and a single comma-separated string exposed to
 * callers.
 */
using System;
using Syrilix.Reflection.PropertyConverters;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    internal class StringListConverter : IPropertyConverter
    {
        public Type GetPublicType(Type sourceType)
        {
            return typeof(string);
        }

        public bool CanConvertFromInternalType(Type sourceType)
        {
            return sourceType == typeof(StringList);
        }

        public object ConvertToInternal(Type type, object value)
        {
            // Null becomes an empty string, which Split turns into a list holding one empty entry.
            // Entries are not trimmed, so "a, b" gives "a" and " b".
            if (value == null)
            {
                value = string.Empty;
            }
            return new StringList(value.ToString().Split(','));
        }

        public object ConvertToPublic(object value)
        {
            // Formatting is delegated to EnumerableConverter, and a null result from it becomes an
            // empty string.
            return new EnumerableConverter().ConvertToPublic(value)??string.Empty;
        }
    }
}
