/*
 * Exposes any IEnumerable as a single comma-joined string; converting back is not supported and
 * always throws NotSupportedException.
 */
using System;
using System.Collections;
using System.Linq;

namespace Syrilix.Reflection.PropertyConverters
{
    internal class EnumerableConverter : IPropertyConverter
    {
        public Type GetPublicType(Type sourceType)
        {
            return typeof(string);
        }

        public bool CanConvertFromInternalType(Type sourceType)
        {
            // String also implements IEnumerable, so string-typed properties match here too.
            return typeof(IEnumerable).IsAssignableFrom(sourceType);
        }

        public object ConvertToInternal(Type type, object value)
        {
            throw new NotSupportedException();
        }

        public object ConvertToPublic(object value)
        {
            var enumerable = value as IEnumerable;
            // Each item is appended followed by a comma, then every trailing comma is trimmed:
            // items 1 and 2 give "1,2". A value that is not enumerable gives null.
            return enumerable == null 
                ? null 
                : enumerable.Cast<object>().Aggregate(string.Empty, (current, item) => current + item + ",").TrimEnd(',');
        }
    }
}
