using System;
using System.Collections.Generic;
using System.Linq;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;
using Syrilix.Xml;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Taxonomy;
using System.Xml.Linq;
using Syrilix.Common;

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Managed metadata field for newer servers. It resolves terms through a term store that is
    /// cached for one hour.
    /// </summary>
    internal class ManagedMetadataField : SharePointFieldDefinition, IManagedMetadataField
    {
        private const int CACHE_EXPIRATION = 3600; // 1h
        private readonly Cache<string, SharePointTaxonomy> _termStoreCache;
        private readonly XNamespace NAMESPACE = "http://schemas.microsoft.com/sharepoint/taxonomy/soap/";
        private readonly TaxonomyField _field;
        private readonly SharePointClientContext _context;
        private readonly string _lcid;
        private readonly string _termSetId;
        private readonly Field _relatedNoteField;
        private readonly SharePointTaxonomy _sharePointTaxonomy;

        public ManagedMetadataField(bool isSiteAdmin, Field field, List list, SharePointFieldConverter converter, SharePointClientContext context)
            : base(isSiteAdmin, field, converter)
        {
            _field = field as TaxonomyField;
            _context = context;
            var xmlNode = CreateXmlNode(field.SchemaXml);
            if (xmlNode != null)
            {
                // ShowField is read from its 5th character on; when no attributes are present the
                // LCID defaults to 1033.
                _lcid = xmlNode.Attributes != null ? xmlNode.Attributes["ShowField"].Value.Substring(4) : "1033";
                _termSetId = xmlNode.ReadNodeValue("/Customization/ArrayOfProperty/Property[Name='TermSetId']/Value", string.Empty);
                var textField = xmlNode.ReadNodeValue("/Customization/ArrayOfProperty/Property[Name='TextField']/Value", string.Empty);
                var SSPID = xmlNode.ReadNodeValue("/Customization/ArrayOfProperty/Property[Name='SspId']/Value", string.Empty);
                // The cache must exist before GetTermStore below, which reads from it.
                _termStoreCache = new Cache<string, SharePointTaxonomy>(RetrieveTermStore, TimeSpan.FromSeconds(CACHE_EXPIRATION), 10000);
                // new Guid throws when TextField is empty or malformed, so schema problems show up
                // at construction.
                _relatedNoteField =
                    list.Fields.FirstOrDefault(x => x.Id == new Guid(textField));
                // The store is fetched once per field instance; later reads use this copy, not the
                // cache.
                _sharePointTaxonomy = GetTermStore(SSPID);
            }
            else
            {
                // A schema that can't be parsed stops field creation.
                throw ErrorHandling.CreateException(Texts.ReadManagedMetadataFieldSchemaErrorMessage, field.InternalName);
            }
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
            var value = listItem[InternalName];
            var taxFieldValue = value as TaxonomyFieldValue;
            if (taxFieldValue != null)
            {
                return GetTermPathOfTerm(taxFieldValue);
            }
            var valueCollection = value as TaxonomyFieldValueCollection;
            if (valueCollection != null)
            {
                var values =
                    valueCollection.Select(
                        fieldValue => GetTermPathOfTerm(fieldValue))
                        .ToList();

                // Multiple terms are joined with "|", giving "A;B|C" for two terms.
                return string.Join("|", values);
            }

            return DefaultValue;
        }

        private object GetTermPathOfTerm(TaxonomyFieldValue taxonomyFieldValue)
        {
            var termId = taxonomyFieldValue.TermGuid;
            Term term = _sharePointTaxonomy.GetTerm(termId);
            // This placeholder is returned when neither the path nor the name can be read.
            string pathOfTerm = "Invalid Term '" + termId + "'!";
            try
            {
                pathOfTerm = term.PathOfTerm;
            }
            catch (Exception)
            {
                try
                {
                    // if term is root, the ClientObjectPropertyMissingException says is inaccessible.
                    // the Name property should still be accessible.
                    pathOfTerm = term.Name;
                }
                catch (Exception)
                {
                    // some other error occurred
                }
            }
            return pathOfTerm;
        }

        /// <summary>
        /// Sets the specified value to the field.
        /// </summary>
        /// <param name="listItem">The source element to which the value should be set.</param>
        /// <param name="value">The value that should be set. Must be the same type as <see cref="P:Syrilix.SyncEngine.FieldDefinition.DataType" />.</param>
        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            var metadata = value as string;
            // The cast throws if the field is not a lookup-derived type; _field is null when the
            // field is not a TaxonomyField.
            if (((FieldLookup)_field).AllowMultipleValues)
            {
                SetTaxonomyValueCollection(listItem, metadata);
            }
            else
            {
               SetSingleTaxonomyValue(listItem, metadata);
            }
        }

        private void SetSingleTaxonomyValue(SharePointListItemChangeTracker listItem, string value)
        {
            // The value is resolved now, but it is written only when the registered update runs.
            var taxValue = _sharePointTaxonomy.GetTaxonomyFieldValue(value, _termSetId, _lcid);
            listItem.RegisterUpdate(x =>
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    // A blank value clears the field through ValidateSetValue with null.
                    _field.ValidateSetValue(x, null);
                }
                else
                {
                    _field.SetFieldValueByValue(x, taxValue);
                }
            });
        }

        private void SetTaxonomyValueCollection(SharePointListItemChangeTracker listItem, string value)
        {
            var taxValueCollection = _sharePointTaxonomy.GetTaxonomyFieldValueCollection(_termSetId, _field, value, _lcid);
            listItem.RegisterUpdate(x => _field.SetFieldValueByValueCollection(x, taxValueCollection));
        }

        #region IManagedMetadataField Members

        public bool IsFieldMyRelatedNoteField(string fieldInternalName)
        {
            return _relatedNoteField.InternalName == fieldInternalName;
        }

        #endregion

        private SharePointTaxonomy GetTermStore(string ssid)
        {
            var termStore = _termStoreCache.Get(ssid);
            return termStore;
        }

        private SharePointTaxonomy RetrieveTermStore(string sspId)
        {
            // A cloned context is used so loading the store doesn't run on the caller's pending
            // query batch.
            SharePointClientContext context = _context.Clone();
            TaxonomySession taxonomySession = context.TaxonomySession;
            // The session cache is refreshed so newly added terms are visible.
            taxonomySession.UpdateCache();
            TermStoreCollection termStores = taxonomySession.TermStores;
            // The filtered LoadQuery result is not returned by the deferred load; FirstOrDefault
            // picks the store named by the schema from the fully loaded collection.
            context.LoadQuery(termStores.Where(t => t.Id == new Guid(sspId)));
            context.Load(termStores);
            context.ExecuteQuery();
            // Null when no term store matches the id, and SharePointTaxonomy then gets a null
            // store.
            TermStore termStore = termStores.FirstOrDefault(t => t.Id == new Guid(sspId));
            return new SharePointTaxonomy(termStore, context);
        }
    }
}
