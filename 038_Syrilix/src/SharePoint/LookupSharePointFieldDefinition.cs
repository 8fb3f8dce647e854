/*
 * Holds where a lookup field takes its values from: the list by ID or by title, the web, and the
 * source field name.
 */
using System;
using Syrilix.Common;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class LookupSharePointFieldDefinition : SharePointFieldDefinition
    {
        public Guid ListId { get; }
        public Guid WebId { get; }
        public string ListTitle { get; }
        public string FieldName { get; }

        public LookupSharePointFieldDefinition(
            Version version, 
            bool isSiteAdmin, 
            FieldLookup field,
            SharePointFieldConverter converter)
            : base(version, isSiteAdmin, field, converter)
        {
            WebId = field.LookupWebId;
            // Exactly one of ListId and ListTitle is set. A GUID-shaped LookupList fills ListId
            // and leaves ListTitle null; any other text fills ListTitle and leaves ListId as
            // Guid.Empty.
            if (GuidUtility.TryParse(field.LookupList, out var listId))
                ListId = listId;
            else
                ListTitle = field.LookupList;
            FieldName = field.LookupField;
        }
    }
}
