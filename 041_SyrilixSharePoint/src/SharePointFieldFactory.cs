/*
 * Chooses a field definition class for each SharePoint field of one list. Task and calendar-event
 * special fields are matched first, by internal name, when the list has a content type of that
 * kind. Taxonomy fields are then matched by type and server version, then lookup fields that have
 * a target list; anything else gets the generic definition. Site-admin status is read once in the
 * constructor and passed to each definition.
 */
using System;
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
		/// <summary>
		/// Server library version 15 and above selects ManagedMetadataField; lower versions select
		/// ManagedMetadataField2010.
		/// </summary>
		private Version _sp2013Version = new Version(15,0,0,0);
		private readonly SharePointClientContext _context;

		public SharePointFieldFactory(List list, SharePointFieldConverter converter, SharePointClientContext context)
	    {
	        _list = list;
		    _converter = converter;
		    _context = context;
		    _isUserSiteAdmin = _context.Web.IsUserSiteAdmin;
		}

        public IFieldDefinition Create(Field field)
		{
            // Order matters: the content-type checks run first, so a field named Priority or
            // Status in a list with a task content type becomes a choice replacement before any
            // type-based rule sees it.
            if (ContentTypeFieldExists(field, CALENDAR_EVENT_CONTENT_TYPE, "Duration"))
                return new DurationField();

            if (ContentTypeFieldExists(field, TASK_CONTENT_TYPE, "Priority"))
                return new ChoiceReplacementField(field, "High", "Normal", "Low");

            if (ContentTypeFieldExists(field, TASK_CONTENT_TYPE, "Status"))
                return new ChoiceReplacementField(field, "NotStarted", "InProgress", "Completed", "Deferred", "WaitingOnOthers");

            if (ContentTypeFieldExists(field, TASK_CONTENT_TYPE, "PercentComplete"))
                return new PercentCompleteField();

            // Multi-value taxonomy fields other than TaxKeyword, and single-value taxonomy fields,
            // get managed-metadata handling.
            if ((field.TypeAsString == "TaxonomyFieldTypeMulti" && !field.StaticName.Equals("TaxKeyword")) || field.TypeAsString == "TaxonomyFieldType")
            {
                if (_list.Context.ServerLibraryVersion >= _sp2013Version)
                    return new ManagedMetadataField(_isUserSiteAdmin, field, _list, _converter, _context);

                return new ManagedMetadataField2010(_isUserSiteAdmin, field, _list, _converter, _context);
            }

            // The TaxKeyword multi-value field gets no definition at all.
            if (field.StaticName.Equals("TaxKeyword") && field.TypeAsString == "TaxonomyFieldTypeMulti")
                return null;

            if (field.TypeAsString == "Lookup" || field.TypeAsString == "LookupMulti")
            {
                var lookupField = field as FieldLookup;
                // A lookup field without a target list falls through to the generic definition.
                if (lookupField != null && !string.IsNullOrEmpty(lookupField.LookupList))
                    return new LookupSharePointFieldDefinition(_isUserSiteAdmin, lookupField, _converter);
            }

            return new SharePointFieldDefinition(_isUserSiteAdmin, field, _converter);
		}

        private bool ContentTypeFieldExists(Field field, string contentTypeId, string fieldName)
        {
            // True when the field's internal name matches, ignoring case, and any content type of
            // the list has an id starting with the prefix; for example, an id beginning 0x0108
            // matches the task prefix. Whether the field belongs to that content type is not
            // checked.
            return field.InternalName.Equals(fieldName, StringComparison.InvariantCultureIgnoreCase)
                   && _list.ContentTypes.ToList()
                       .Any(x => x.Id.ToString().StartsWith(contentTypeId));
        }
	}
}
