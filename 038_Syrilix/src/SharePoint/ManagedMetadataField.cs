namespace Syrilix.SharePoint
{
    using Common;
    using Microsoft.SharePoint.Client;
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Xml;

    /// <summary>
    /// Contains the logic for converting taxonomy fields from classes to SharePoint list items and vice versa.
    /// </summary>
    internal class ManagedMetadataField : SharePointFieldDefinition
    {
        #region Fields 
        private readonly XNamespace NAMESPACE = "http://schemas.microsoft.com/sharepoint/taxonomy/soap/";

        private readonly Field _field;
        private readonly List _list;
        private readonly string _textField;
        private readonly string _defaultValue;
        private readonly TermSetUtility _termSetUtility;
        private readonly Field _relatedNoteField;
        #endregion

        #region Constructors
        /// <summary>
        /// Instantiates an object of the type <see cref="ManagedMetadataField"/>.
        /// </summary>
        /// <param name="version">Is the version of the SharePoint server.</param>
        /// <param name="isSiteAdmin">Is <value>true</value> if the current user is SharePoint site admin.</param>
        /// <param name="field">Is the <see cref="Field"/>.</param>
        /// <param name="list">Is the <see cref="List"/> where contains the <see cref="Field"/>.</param>
        /// <param name="converter">Is the <see cref="SharePointFieldConverter"/>.</param>
        /// <param name="context">Provides additional operations.</param>
        public ManagedMetadataField(Version version, bool isSiteAdmin, Field field, List list, SharePointFieldConverter converter, SharePointClientContext context)
            : base(version, isSiteAdmin, field, converter)
        {
            _field = field;
            _list = list;

            string locale, termStoreId, termSetId;

            // The field's SchemaXml holds the term store, term set and hidden text field ids; a
            // schema that cannot be read throws below.
            var fieldDefinition = CreateXmlNode(field.SchemaXml);

            if (fieldDefinition != null)
            {
                // ShowField is read from its fifth character on, and "1033" is used only when the
                // node has no attributes at all.
                locale = fieldDefinition.Attributes != null
                    ? fieldDefinition.Attributes["ShowField"].Value.Substring(4)
                    : "1033";

                _textField = fieldDefinition.ReadNodeValue<string>("/Customization/ArrayOfProperty/Property[Name='TextField']/Value", string.Empty);
                termSetId = fieldDefinition.ReadNodeValue<string>("/Customization/ArrayOfProperty/Property[Name='TermSetId']/Value", string.Empty);
                termStoreId = fieldDefinition.ReadNodeValue<string>("/Customization/ArrayOfProperty/Property[Name='SspId']/Value", string.Empty);
                _defaultValue = fieldDefinition.ReadNodeValue<string>("/Default", string.Empty);

                // _textField must parse as a Guid or this constructor throws; a related note field
                // that is not in the list leaves _relatedNoteField null.
                _relatedNoteField = _list.Fields.FirstOrDefault(x => x.Id == new Guid(_textField));
            }
            else
            {
                throw ErrorHandling.CreateException(Texts.ReadManagedMetadataFieldSchemaErrorMessage, field.InternalName);
            }
            // The term set is loaded once per field definition, using the values read from the
            // schema.
            _termSetUtility = new TermSetUtility(context.LoadTermSet(termStoreId, termSetId, locale), field.InternalName);
        }
        #endregion

        #region Overrides of Conversion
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
        public override string Name { get { return _field.InternalName; } }
        #endregion

        #region Methods 
        /// <summary>
        /// Gets the value from the list item.
        /// </summary>
        /// <param name="listItem">Is the list item where the value will be retrieved from.</param>
        /// <returns>Returns the value from the list item.</returns>
        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            if (!this.ContainsField(listItem))
            {
                // A field missing from the item yields DefaultValue, which is null unless
                // overridden.
                return this.DefaultValue;
            }

            return _termSetUtility.GetValue(listItem[InternalName]);
        }

        /// <summary>
        /// Sets the value to the list item.
        /// </summary>
        /// <param name="listItem">Is the list item to which the value will be set.</param>
        /// <param name="value">Is the value to set.</param>
        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            // A value equal to the schema default is not written when the item does not hold the
            // field or already holds that value, so neither the taxonomy field nor the hidden note
            // field changes. The cast throws for non-string values.
            if ((string)value == _defaultValue && (!this.ContainsField(listItem) || Equals(GetValue(listItem), value))) return;

            // The taxonomy value is written first because GetValueForHiddenField reads it back
            // from the item to build the hidden text.
            listItem[InternalName] = _termSetUtility.GetTaxonomyObject(value);
            listItem[_relatedNoteField.InternalName] = GetValueForHiddenField(listItem);
        }

        public bool IsFieldMyRelatedNoteField(string fieldInternalName)
        {
            return _relatedNoteField.InternalName == fieldInternalName;
        }

        private object GetValueForHiddenField(SharePointListItemChangeTracker listItem)
        {
            if (!this.ContainsField(listItem))
            {
                return this.DefaultValue;
            }

            return this._termSetUtility.GetValueFormattedForHiddenField(listItem[InternalName]);
        }
        #endregion
    }
}
