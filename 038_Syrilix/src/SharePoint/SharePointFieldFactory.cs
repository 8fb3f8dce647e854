/*
 * Chooses the field-definition class for a SharePoint list field. Special cases for calendar and
 * task fields are checked first, then managed-metadata and lookup fields, with a generic
 * definition as the fallback. The list's server version, the user's site-admin flag and the
 * converter are passed into most definitions. The order of checks matters, because a field
 * matching an earlier rule never reaches a later one.
 */
using System.Linq;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointFieldFactory
    {
        private const string CALENDAR_EVENT_CONTENT_TYPE = "0x0102";
        private const string TASK_CONTENT_TYPE = "0x0108";

        private readonly List _list;
        private readonly SharePointFieldConverter _converter;
        private readonly bool _isUserSiteAdmin;
        private readonly SharePointClientContext _context;

        public SharePointFieldFactory(List list, SharePointFieldConverter converter, SharePointClientContext context)
        {
            _list = list;
            _converter = converter;
            _context = context;
            // Read once here and reused for every field this factory creates.
            _isUserSiteAdmin = _context.Web.IsUserSiteAdmin;
        }

        public IFieldDefinition Create(Field field)
        {
            // The content-type checks do not ask whether the field belongs to that content type.
            // They only require a matching internal name on a list that has some content type with
            // that ID prefix.
            if (ContentTypeFieldExists(field, CALENDAR_EVENT_CONTENT_TYPE, "Duration"))
                return new DurationField();

            if (ContentTypeFieldExists(field, TASK_CONTENT_TYPE, "Priority"))
                return new ChoiceReplacementField(field, new[] { "High", "Normal", "Low" });

            if (ContentTypeFieldExists(field, TASK_CONTENT_TYPE, "Status"))
                return new ChoiceReplacementField(field, new[] { "NotStarted", "InProgress", "Completed", "Deferred", "WaitingOnOthers" });

            if (ContentTypeFieldExists(field, TASK_CONTENT_TYPE, "PercentComplete"))
                return new PercentCompleteField();

            // && binds tighter than ||. Multi-value taxonomy fields qualify unless named
            // TaxKeyword, and single-value taxonomy fields always qualify.
            if (field.TypeAsString == "TaxonomyFieldTypeMulti" && !field.StaticName.Equals("TaxKeyword") ||
                field.TypeAsString == "TaxonomyFieldType")
                return new ManagedMetadataField(
                    _list.Context.ServerLibraryVersion, 
                    _isUserSiteAdmin, 
                    field, 
                    _list, 
                    _converter, 
                    _context);

            // A multi-value TaxKeyword field yields null, so callers must handle a null
            // definition.
            if (field.StaticName.Equals("TaxKeyword") && field.TypeAsString == "TaxonomyFieldTypeMulti")
                return null;
            
            // Only a lookup whose LookupList is non-empty gets the lookup definition. An empty
            // target falls through to the generic one.
            if ((field.TypeAsString == "Lookup" || field.TypeAsString == "LookupMulti") &&
                field is FieldLookup lookupField &&
                !string.IsNullOrEmpty(lookupField.LookupList))
                return new LookupSharePointFieldDefinition(_list.Context.ServerLibraryVersion, _isUserSiteAdmin, lookupField, _converter);
            
            return new SharePointFieldDefinition(_list.Context.ServerLibraryVersion, _isUserSiteAdmin, field, _converter);
        }

        private bool ContentTypeFieldExists(Microsoft.SharePoint.Client.Field field, string contentTypeId, string fieldName)
        {
            // The internal name is compared case-insensitively. The content-type ID is matched by
            // a prefix on its string form.
            return 
                field.InternalName.Equals(fieldName, System.StringComparison.InvariantCultureIgnoreCase) &&
                _list.ContentTypes.ToList().Any(x => x.Id.ToString().StartsWith(contentTypeId));
        }
    }
}
