namespace Syrilix.SharePoint
{
    using Diagnostics;
    using Microsoft.SharePoint.Client;
    using System;
    using System.Linq;

    /// <summary>
    /// Contains the logic for converting lookup fields from classes to SharePoint list items and vice versa.
    /// </summary>
    internal class LookupPartField : FieldDefinition
    {
        #region Fields 
        private readonly SharePointClientContext _context;
        private readonly LookupConverter _lookupConverter;
        private readonly LookupSharePointFieldDefinition _lookupSharePointField;
        private readonly Field _field;
        private readonly bool _isValueOnly;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates an object of the type <see cref="LookupPartField"/>.
        /// </summary>
        /// <param name="field">Is the <see cref="Field"/>.</param>
        /// <param name="context">Is the <see cref="SharePointClientContext"/> object.</param>
        /// <param name="name">Is the name of the property in the class which should be convert.</param>
        /// <param name="isValueOnly">Takes current value.</param>
        public LookupPartField(Field field, SharePointClientContext context, string name, bool isValueOnly)
        {
            // Name is fixed at construction and is the property name on the class, not the
            // SharePoint internal name; the item is always read and written under
            // _field.InternalName.
            Name = name;
            _field = field;
            _context = context;
            _isValueOnly = isValueOnly;
            _lookupConverter = new LookupConverter(this._context);
            // The cast yields null when the field is not a FieldLookup; that null is passed on to
            // the lookup definition unchanged.
            var fieldLookup = field as FieldLookup;
            _lookupSharePointField = new LookupSharePointFieldDefinition(_context.ServerLibraryVersion, _context.Web.IsUserSiteAdmin, fieldLookup, new SharePointFieldConverter(this._context));
        }
        #endregion

        #region Overrides of Conversion
        /// <summary>
        /// Gets a value indicating whether the convertion should be excluded from the auto mapping process.
        /// </summary>
        public override bool ExcludeFromAutomapping
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the data type which should be convert.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Gets the friendly name.
        /// </summary>
        public override string Name { get; }
        #endregion

        #region Methods 
        /// <summary>
        /// Gets the value from the list item.
        /// </summary>
        /// <param name="listItem">Is the list item where the value will be retrieved from.</param>
        /// <returns>Returns the value from the list item.</returns>
        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            // A field that was not loaded for this item is reported as an empty string rather than
            // null, so callers see "no lookup" instead of a missing value.
            if (!listItem.FieldValues.ContainsKey(_field.InternalName))
            {
                Logger.Write(LoggingLevel.Verbose, string.Format("Could not find lookup field '{0} in list item with id '{1}'.", _field.InternalName, listItem.Id));
                return string.Empty;
            }

            var fieldValue = listItem.FieldValues[_field.InternalName];
            var value = fieldValue as FieldLookupValue;
            if (value != null)
            {
                // With _isValueOnly false the lookup id is returned; with it true the displayed
                // lookup text is returned.
                if (!_isValueOnly)
                {
                    return value.LookupId;
                }
                else
                {
                    return value.LookupValue;
                }
            }

            // Multi-value lookups arrive as an array; single-value lookups were handled above.
            var values = fieldValue as FieldLookupValue[];
            if (values != null)
            {
                if (!_isValueOnly)
                {
                    // Null entries are dropped here, so an array of three with one null yields two
                    // ids.
                    return MultiChoiceConverter.ConvertFromSharePoint(values.Select(x =>
                    {
                        if (x != null)
                        {
                            return x.LookupId.ToString();
                        }
                        else
                        {
                            return null;
                        }
                    }).Where(x => x != null).ToArray());
                }
                else
                {
                    // Unlike the id branch, null entries become empty strings here, so the element
                    // count stays the same as the source array.
                    return MultiChoiceConverter.ConvertFromSharePoint(values.Select(x => x?.LookupValue?.ToString() ?? string.Empty).ToArray());
                }
            }
     
            // Any other shape, including null, is passed through unchanged.
            return fieldValue;
        }

        /// <summary>
        /// Check if SharePoint field is loaded for the given list item.
        /// </summary>
        /// <param name="listItem">List item containing field and values.</param>
        /// <returns><value>True</value> if field is present.</returns>
        public override bool IsLoaded(ListItem listItem)
        {
            return listItem.FieldValues.ContainsKey(_field.InternalName);
        }

        /// <summary>
        /// Sets the value to the list item.
        /// </summary>
        /// <param name="listItem">Is the list item to which the value will be set.</param>
        /// <param name="value">Is the value to set.</param>
        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            // Null becomes an empty string so the converter always receives a non-null value.
            if (value == null)
            {
                value = string.Empty;
            }
            var lookupValue = _lookupConverter.ConvertToSharePoint(_lookupSharePointField, value, _isValueOnly);
            listItem[_field.InternalName] = lookupValue;
        }
        #endregion
    }
}
