/*
 * Flattens any IEnumerable, strings included, into one comma-separated string for the public side;
 * converting back is not supported and throws.
 */
using System;
using System.Collections;
using System.Linq;

namespace Syrilix.Reflection.PropertyConverters
{
    public class EnumerableConverter : IPropertyConverter
    {
        public Type GetPublicType(Type sourceType)
        {
            return typeof(string);
        }

        public bool CanConvertFromInternalType(Type sourceType)
        {
            return typeof(IEnumerable).IsAssignableFrom(sourceType);
        }

        public object ConvertToInternal(Type type, object value)
        {
            throw new NotSupportedException();
        }

        public object ConvertToPublic(object value)
        {
            var collection = value as IEnumerable;
            if (collection == null)
            {
                return null;
            }

            // A null item adds nothing but still gets a separator, so [1, null, 2] gives "1,,2,";
            // TrimEnd then strips every trailing comma, so [1, null] ends as "1".
            var enumerable = collection.Cast<object>().Aggregate(string.Empty, (current, item) => current + ((item != null) ? item.ToString() : null) + ",");
            return enumerable.TrimEnd(',');
        }
    }
}
