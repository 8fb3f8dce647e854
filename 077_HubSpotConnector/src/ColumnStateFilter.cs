/*
 * Removes the "state" entry from the parameter collection of a metadata item.
 */
namespace HubSpotConnector
{
    internal class ColumnStateFilter : ColumnFilter
    {
        public override void RemoveStateParameter(ActionContext context, MetadataItem item)
        {
            item.GetParameters().Remove("state");
        }
    }
}
