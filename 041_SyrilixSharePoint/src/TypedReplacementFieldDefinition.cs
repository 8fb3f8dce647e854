/*
 * Base for replacement fields with a fixed value type T: subclasses supply the two conversions,
 * and the sealed members apply them to the item's field called Name. Reading gives default(T) when
 * that field is absent or null, so Convert never receives null.
 */
namespace Syrilix.SharePoint
{
    internal abstract class TypedReplacementFieldDefinition<T> : ReplacementFieldDefinition
    {
        protected abstract object ConvertToSharePoint(object value);

        protected abstract T Convert(SharePointListItemChangeTracker listItem, object value);

        public sealed override System.Type DataType => typeof(T);

        public sealed override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            listItem[Name] = ConvertToSharePoint(value);
        }

        public sealed override object GetValue(SharePointListItemChangeTracker listItem)
        {
            if (!listItem.FieldValues.ContainsKey(Name))
            {
                return default(T);
            }

            var value = listItem[Name];

            return value == null ? default(T) : Convert(listItem, value);
        }
    }
}
