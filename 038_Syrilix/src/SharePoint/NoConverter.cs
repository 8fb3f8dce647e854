/*
 * Identity converter: both directions return the given value unchanged, including null.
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
