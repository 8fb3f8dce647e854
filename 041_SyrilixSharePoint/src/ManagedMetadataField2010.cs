using System;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Xml;
using Microsoft.SharePoint.Client;
using System.Xml.Linq;
using System.Xml;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Managed metadata for 2010 servers. It writes the term object and the hidden note field
    /// directly.
    /// </summary>
    internal class ManagedMetadataField2010 : SharePointFieldDefinition, IManagedMetadataField
    {
        private readonly XNamespace NAMESPACE = "http://schemas.microsoft.com/sharepoint/taxonomy/soap/";
        private readonly Field _field;
        private readonly List _list;
        private readonly string _textField;
        private readonly string _defaultValue;
        private readonly TermSetUtility _termSetUtility;
        private readonly Field _relatedNoteField;

        public ManagedMetadataField2010(bool isSiteAdmin, Field field, List list, SharePointFieldConverter converter, SharePointClientContext context)
            : base(isSiteAdmin, field, converter)
        {
            _field = field;
            _list = list;
            XmlNode xmlNode = CreateXmlNode(field.SchemaXml);
            string lcid;
            string SSPID;
            string termSetId;
            if (xmlNode != null)
            {
                // Same ShowField rule as the newer field: read from the 5th character on, 1033
                // when no attributes are present.
                lcid = xmlNode.Attributes != null ? xmlNode.Attributes["ShowField"].Value.Substring(4) : "1033";
                _textField = xmlNode.ReadNodeValue("/Customization/ArrayOfProperty/Property[Name='TextField']/Value", string.Empty);
                termSetId = xmlNode.ReadNodeValue("/Customization/ArrayOfProperty/Property[Name='TermSetId']/Value", string.Empty);
                SSPID = xmlNode.ReadNodeValue("/Customization/ArrayOfProperty/Property[Name='SspId']/Value", string.Empty);
                _defaultValue = xmlNode.ReadNodeValue("/Default", string.Empty);

                // Throws when the TextField id is empty or not a valid GUID.
                _relatedNoteField =_list.Fields.FirstOrDefault(x => x.Id == new Guid(_textField));
            }
            else
            {
                throw ErrorHandling.CreateException(Texts.ReadManagedMetadataFieldSchemaErrorMessage, field.InternalName);
            }

            // The term set is loaded once in the constructor, so terms added later are not seen by
            // this instance.
            _termSetUtility = new TermSetUtility(context.LoadTermSet(SSPID, termSetId, lcid), field.InternalName);
        }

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
        public override string Name
        {
            get { return _field.InternalName; }
        }

        /// <summary>
        /// Gets the value from the source element.
        /// </summary>
        /// <param name="listItem">The source element from which the value should be obtained.</param>
        /// <returns>The value contained in the source element.</returns>
        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            if (!ContainsField(listItem))
            {
                return DefaultValue;
            }
            return _termSetUtility.GetValue(listItem[InternalName]);
        }

        /// <summary>
        /// Sets the specified value to the field.
        /// </summary>
        /// <param name="listItem">The source element to which the value should be set.</param>
        /// <param name="value">The value that should be set. Must be the same type as <see cref="P:Syrilix.SyncEngine.FieldDefinition.DataType" />.</param>
        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            // A value equal to the schema default is skipped and leaves the item unchanged.
            if ((string)value == _defaultValue)
            {
                return;
            }
            listItem[InternalName] = _termSetUtility.GetTaxonomyObject((string)value);
            // The note field is filled from the value just set, so this assignment must come after
            // the one above.
            listItem[_relatedNoteField.InternalName] = GetValueForHiddenField(listItem);
        }

        #region IManagedMetadataField Members

        public bool IsFieldMyRelatedNoteField(string fieldInternalName)
        {
            return _relatedNoteField.InternalName == fieldInternalName;
        }

        #endregion

        private object GetValueForHiddenField(SharePointListItemChangeTracker listItem)
        {
            if (!ContainsField(listItem))
            {
                return DefaultValue;
            }
            return _termSetUtility.GetValueFormattedForHiddenField(listItem[InternalName]);
        }
    }
}
