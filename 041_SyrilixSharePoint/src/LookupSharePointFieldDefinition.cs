/*
 * Reads where a SharePoint lookup field points: the target web, the list given either by id or by
 * title, and the field shown from that list.
 */
using System;
using Microsoft.SharePoint.Client;
using Syrilix.CloudConnector.Common;

namespace Syrilix.SharePoint
{
    internal class LookupSharePointFieldDefinition : SharePointFieldDefinition
    {
        public Guid ListId { get; }
        public Guid WebId { get; }
        public String ListTitle { get; }
        public String FieldName { get; }

        public LookupSharePointFieldDefinition(bool isSiteAdmin,FieldLookup field, SharePointFieldConverter converter)
            : base(isSiteAdmin, field, converter)
        {
            WebId = field.LookupWebId;

            // LookupList holds either GUID text or a list title, so exactly one of ListId or
            // ListTitle is set; the other stays Guid.Empty or null.
            Guid listId;
            if (GuidUtility.TryParse(field.LookupList, out listId))
            {
                ListId = listId;
            }
            else
            {
                ListTitle = field.LookupList;
            }
            FieldName = field.LookupField;
        }
    }
}
