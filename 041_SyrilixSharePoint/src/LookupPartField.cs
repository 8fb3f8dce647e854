using System;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;
using Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Exposes one part of a lookup field: the id, or the display value when _isValueOnly is set.
    /// </summary>
    internal class LookupPartField : FieldDefinition
    {
        private readonly SharePointClientContext _context;
        private readonly LookupConverter _lookupConverter;
        private readonly LookupSharePointFieldDefinition _lookupSharePointField;
        private readonly Field _field;
        private readonly bool _isValueOnly;

        public LookupPartField(Field field, SharePointClientContext context, string name, bool isValueOnly)
        {
            Name = name;
            _field = field;
            _context = context;
            _isValueOnly = isValueOnly;
            _lookupConverter = new LookupConverter(_context);
            // The lookup field definition gets the site admin flag from the web;
            // Web.IsUserSiteAdmin must be loaded before construction.
            _lookupSharePointField = new LookupSharePointFieldDefinition(_context.Web.IsUserSiteAdmin, field as FieldLookup, new SharePointFieldConverter(_context));
        }

        public override bool ExcludeFromAutomapping { get { return true; } }

        /// <summary>
        /// Gets the type of the data this fieldDefinition converts.
        /// </summary>
        /// <value>The type of the data.</value>
        public override Type DataType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the name of the internal SharePoint field that is synchronized to this fieldDefinition.
        /// </summary>
        /// <value>The name of the share point.</value>
        public override string Name { get; }

        /// <summary>
        /// Gets the value from the source element.
        /// </summary>
        /// <param name="listItem">The source element from which the value should be obtained.</param>
        /// <returns>The value contained in the source element.</returns>
        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            if (!listItem.FieldValues.ContainsKey(_field.InternalName))
            {
                Logger.Write(LoggingLevel.Verbose, string.Format("Could not find lookup field '{0} in list item with id '{1}'.", _field.InternalName, listItem.Id));
                // A field that is not loaded reads as empty rather than failing.
                return string.Empty;
            }
        
            var fieldValue = listItem.FieldValues[_field.InternalName];

            var lookupFieldValue = fieldValue as FieldLookupValue;
            var lookupFieldValueMulti = fieldValue as FieldLookupValue[];

            if (lookupFieldValue != null)
            {
                if (!_isValueOnly)
                {
                    // A single lookup yields the id as an int, even though DataType says string.
                    return lookupFieldValue.LookupId;
                }
                return lookupFieldValue.LookupValue;
            }
            
            if (lookupFieldValueMulti != null)
            {
                if (!_isValueOnly)
                {
                    // Null entries are dropped for ids but kept as empty strings for values, so
                    // value lists keep their positions.
                    return MultiChoiceConverter.ConvertFromSharePoint(lookupFieldValueMulti.Select(x => x?.LookupId.ToString()).Where(x => x != null).ToArray());
                }
                return MultiChoiceConverter.ConvertFromSharePoint(lookupFieldValueMulti.Select(x => x?.LookupValue?.ToString() ?? string.Empty ).ToArray());
            }

            // Other values, including null, are passed through unchanged.
            return fieldValue;
        }

        /// <summary>
        /// Determines whether the source element has been initially loaded from SharePoint.
        /// This method can be used to determine whether the Get method will return useful data or not.
        /// </summary>
        /// <param name="listItem">The source element to check.</param>
        /// <returns><c>true</c> if the source element contains data from the SharePoint; otherwise, <c>false</c>.</returns>
        public override bool IsLoaded(ListItem listItem)
        {
            return listItem.FieldValues.ContainsKey(_field.InternalName);
        }

        /// <summary>
        /// Sets the specified value to the field.
        /// </summary>
        /// <param name="listItem">The source element to which the value should be set.</param>
        /// <param name="value">The value that should be set. Must be the same type as <see cref="P:Syrilix.SyncEngine.FieldDefinition.DataType"/>.</param>
        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            //otherwise we get an invalidcastexception when setting a lookup to null
            if (value == null)
            {
                // Null is turned into an empty string before conversion.
                value = string.Empty;
            }
            var convertedValue = _lookupConverter.ConvertToSharePoint(_lookupSharePointField, value, _isValueOnly);
            listItem[_field.InternalName] = convertedValue;
        }
    }
}
