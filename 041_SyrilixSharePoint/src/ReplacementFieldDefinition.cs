/*
 * Base for fields backed by a real list column: they are not virtual and count as loaded only once
 * the item's values contain Name.
 */
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal abstract class ReplacementFieldDefinition : FieldDefinition
    {
        public sealed override bool IsVirtual
        {
            get { return false; }
        }

        public override bool IsLoaded(ListItem listItem)
        {
            return listItem.FieldValues.ContainsKey(Name);
        }
    }
}
