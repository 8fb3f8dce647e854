/*
 * Converter that returns the given value unchanged in both directions, ignoring the field
 * definition.
 */
namespace Syrilix.SharePoint
{
	internal class NoConverter : ISharePointFieldConverter
	{
        public object ConvertToSharePoint(SharePointFieldDefinition field, object value)
        {
            return value;
        }

        public object ConvertFromSharePoint(SharePointFieldDefinition field, object value)
        {
            return value;
        }
	}
}
