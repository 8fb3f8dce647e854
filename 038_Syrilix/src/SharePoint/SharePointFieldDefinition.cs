/*
 * Wraps a SharePoint client-object-model Field and exposes it through the program's
 * FieldDefinition contract. The constructor parses the field's SchemaXml once and caches
 * attributes such as MaxLength, Decimals and LinkToItemAllowed, which later drive DataType,
 * IsExcluded and MaxLength. FieldType is recomputed on each read from FieldTypeKind, the schema's
 * Type attribute and the field's runtime class. GetValue and SetValue pass values through the
 * injected SharePointFieldConverter, keyed by the field's internal name on a change-tracked list
 * item.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Xml;
using Microsoft.SharePoint.Client;
using SP = Microsoft.SharePoint.Client;

namespace Syrilix.SharePoint
{
    internal class SharePointFieldDefinition : FieldDefinition
    {
        /// <summary>
        /// Has no anchors, so it matches any decoded name that still contains "_x", which
        /// DecodeName treats as an encoding that was cut off.
        /// </summary>
        private static readonly Regex _truncatedNameRegex = new Regex(@".*_x\d*", RegexOptions.Compiled);
        private const string SELECT_TITLE_FIELD_NAME = "SelectTitle";
        /// <summary>
        /// Maps CSOM field subclasses to field types; shared by all instances, built on first
        /// construction and used by FieldType when FieldTypeKind gives Invalid.
        /// </summary>
        private static IDictionary<Type, SharePointFieldType> _sharePointFieldTypes;

        private readonly Version _version;
        private readonly bool _isSiteAdmin;
        private readonly SharePointFieldConverter _converter;
        private readonly Field _field;
        private string _displayName;
        private bool _isUnique;
        private int _maxLength;
        private int _decimals;
        private bool _renderXmlUsingPattern;
        private bool _linkToItemAllowed;
        private string _typeAsString;
        /// <summary>
        /// Limits the truncated-name warning to one log entry per instance, even though Name is
        /// decoded on every read.
        /// </summary>
        private bool _truncatedNameMessageLogged;

        public SharePointFieldDefinition(Version version, bool isSiteAdmin, Field field, SharePointFieldConverter converter)
        {
            ErrorHandling.CheckForNull("field", field);

            _version = version;
            _isSiteAdmin = isSiteAdmin;
            _converter = converter;
            _field = field;
            // Properties are extracted before the MaxLength fallback below, because that fallback
            // tests the value read from the schema.
            var node = CreateXmlNode(field.SchemaXml);

            ExtractProperties(node);

            // A missing MaxLength is read as -1; only the built-in Title field then gets 255, and
            // other fields keep the non-positive value.
            if (_maxLength <= 0)
            {
                if (_field.Id.Equals(Constants.FieldIdTitle))
                {
                    _maxLength = 255;
                }
            }

            // Must run before FieldType is read, since FieldType queries the shared dictionary.
            InitializeSharePointFieldTypes();
        }

        #region FieldDefinition Members

        public override Type DataType
        {
            get
            {
                switch (FieldType)
                {
                    case SharePointFieldType.Number:
                        // Decimals defaults to -1 when the schema omits it, so only an explicit
                        // Decimals="0" yields int; for example -1 or 2 both yield double.
                        if (_decimals == 0)
                        {
                            return typeof(int);
                        }
                        return typeof(double);
                    case SharePointFieldType.DateTime:
                        return typeof(DateTime);
                    case SharePointFieldType.Boolean:
                        return typeof(bool);
                    case SharePointFieldType.Lookup:
                        // Since we dont know the datatype of the other datatable 
                        return typeof(string);
                    case SharePointFieldType.ManagedMetadata:
                        return typeof(string);
                    case SharePointFieldType.User:
                        return typeof(string);
                    case SharePointFieldType.Counter:
                        return typeof(int);
                    case SharePointFieldType.Currency:
                        return typeof(double);
                    default:
                        return typeof(string);
                }
            }
        }

        /// <summary>
        /// A field that only site collection admins may write is never reported as required,
        /// whatever the schema says.
        /// </summary>
        public override bool IsRequired => !SharePointFieldConfiguration.IsOnlySiteCollectionAdminWriteable(Name) && _field.Required;

        public override bool IsVirtual => false;

        public override bool IsUnique => _isUnique;

        public override int MaxLength => _maxLength;

        public override string DisplayName => _displayName;

        public override bool ExcludeFromAutomapping
        {
            get
            {
                // Created and Modified are kept out of automapping together with every user field.
                if (InternalName.IsIn("Created", "Modified"))
                {
                    return true;
                }

                return FieldType == SharePointFieldType.User;
            }
        }

        public override string Name => DecodeName(_field.InternalName);

        /// <summary>
        /// A field is excluded when LinkToItemAllowed is "Prohibited" (any case), when it renders
        /// XML by pattern, or when it is the SelectTitle field.
        /// </summary>
        public override bool IsExcluded => !_linkToItemAllowed || _renderXmlUsingPattern || InternalName == SELECT_TITLE_FIELD_NAME;

        public override bool IsHidden => _field.Hidden;

        #endregion

        public bool IsManagedMetaData => _typeAsString == "TaxonomyFieldType" || _typeAsString == "TaxonomyFieldTypeMulti";

        public override object DefaultValue
        {
            get
            {
                // The "[today]" token is resolved at read time to the local date with the time
                // part zeroed.
                if (_field.DefaultValue == "[today]")
                {
                    return DateTime.Now.Date;
                }

                // Non-string fields with no default give null rather than an empty string that
                // could not convert to their data type.
                if (DataType != typeof(string) && string.IsNullOrEmpty(_field.DefaultValue))
                {
                    return null;
                }

                if (_field.InternalName == "Title")
                {
                    return string.Empty;
                }

                return _field.DefaultValue;
            }
        }

        public SharePointFieldType FieldType
        {
            get
            {
                // Parses the CSOM FieldTypeKind by its enum name into the program's own enum, so
                // the two enums must share member names.
                var type = (SharePointFieldType)Enum.Parse(typeof(SharePointFieldType), _field.FieldTypeKind.ToString());

                if (type != SharePointFieldType.Invalid)
                {
                    return type;
                }

                if (IsManagedMetaData)
                {
                    return SharePointFieldType.ManagedMetadata;
                }

                // Several keys can match when CSOM field classes derive from one another; the
                // first match in dictionary enumeration is used, and if none matches Invalid is
                // returned.
                var derivedTypes = _sharePointFieldTypes.Keys
                                                        .Where(x => x.IsInstanceOfType(_field))
                                                        .Select(x => _sharePointFieldTypes[x])
                                                        .ToArray();
                if (derivedTypes.Any())
                {
                    type = derivedTypes.First();
                }
                return type;
            }
        }

        public string Group => _field.Group;

        public System.Guid Id => _field.Id;

        public override string InternalName => _field.InternalName;

        public override bool IsReadOnly
        {
            get
            {
                // For admin-only fields the admin flag alone decides, so for a site admin the
                // schema's ReadOnlyField is ignored.
                if (SharePointFieldConfiguration.IsOnlySiteCollectionAdminWriteable(Name))
                {
                    return !_isSiteAdmin;
                }

                // Attachments are always read-only here, because this class reads and writes
                // values only by field name.
                return _field.ReadOnlyField || FieldType == SharePointFieldType.Attachments;
            }
        }

        #region Internal

        protected static XmlNode CreateXmlNode(string schema)
        {
            using (var stringReader = new StringReader(schema))
            {
                var xmlReader = new XmlTextReader(stringReader);
                // Clearing the resolver stops the reader from fetching external entities or DTDs
                // referenced by the schema text.
                xmlReader.XmlResolver = null;
                var doc = new XmlDocument();
                // ReadNode returns only the first node, which is the root Field element of the
                // schema.
                return doc.ReadNode(xmlReader);
            }
        }

        private void ExtractProperties(XmlNode node)
        {
            // Defaults of -1 mark numeric attributes that the schema does not contain.
            _isUnique = ReadNodeValue(node, "IsUnique", false);
            _decimals = ReadNodeValue(node, "Decimals", -1);
            _maxLength = ReadNodeValue(node, "MaxLength", -1);
            _displayName = ReadNodeValue(node, "DisplayName", string.Empty);
            _renderXmlUsingPattern = ReadNodeValue(node, "RenderXMLUsingPattern", false);
            _typeAsString = ReadNodeValue(node, "Type", string.Empty);
            // An absent attribute reads as "", which counts as allowed.
            var linkToItemAllowed = ReadNodeValue(node, "LinkToItemAllowed", "");
            _linkToItemAllowed = linkToItemAllowed.ToLower() != "prohibited";
        }

        /// <summary>
        /// Only FormatException is caught, logged and replaced by the default; any other exception
        /// from ReadAttribute still propagates.
        /// </summary>
        private static T ReadNodeValue<T>(XmlNode node, string name, T defaultValue)
        {
            try
            {
                return node.ReadAttribute(name, defaultValue);
            }
            catch (FormatException ex)
            {
                Logger.Write(LoggingLevel.Warning, "The field-property '{0}' could not be read: {1} Default value '{2}' will be assumed.", name, ex.Message, defaultValue);
                return defaultValue;
            }
        }

        private static void InitializeSharePointFieldTypes()
        {
            // The table is built once and then reused by every later instance.
            if (_sharePointFieldTypes != null)
            {
                return;
            }

            _sharePointFieldTypes = new Dictionary<Type, SharePointFieldType>
                                        {
                                            { typeof(FieldCalculated), SharePointFieldType.Calculated },
                                            { typeof(FieldChoice), SharePointFieldType.Choice },
                                            { typeof(FieldComputed), SharePointFieldType.Computed },
                                            { typeof(FieldCurrency), SharePointFieldType.Currency },
                                            { typeof(FieldDateTime), SharePointFieldType.DateTime },
                                            { typeof(FieldGuid), SharePointFieldType.Guid },
                                            { typeof(FieldLookup), SharePointFieldType.Lookup },
                                            { typeof(FieldMultiChoice), SharePointFieldType.MultiChoice },
                                            { typeof(FieldNumber), SharePointFieldType.Number },
                                            { typeof(FieldMultiLineText), SharePointFieldType.Note },
                                            { typeof(FieldText), SharePointFieldType.Text },
                                            { typeof(FieldUrl), SharePointFieldType.URL },
                                            { typeof(FieldUser), SharePointFieldType.User }
                                        };
        }

        #endregion

        #region Overrides

        private string DecodeName(string name)
        {
            ErrorHandling.CheckForNull("name", name);
            // XmlConvert.DecodeName turns _xHHHH_ escapes back into characters, for example
            // "My_x0020_Field" becomes "My Field".
            var decoded = XmlConvert.DecodeName(name);
            if (decoded == null)
            {
                return null;
            }
            // If "_x" still remains after decoding, the escape was cut short; for example
            // "Long_x0020_Na_x00" decodes to "Long Na_x00", matches, and the raw encoded name is
            // returned instead.
            if (_truncatedNameRegex.IsMatch(decoded))
            {
                if (!_truncatedNameMessageLogged)
                {
                    // DisplayName is passed so the warning names the field in a readable form.
                    Logger.Write(LoggingLevel.Warning, Texts.TruncatedFieldNameWarningMessage, name, DisplayName);
                    _truncatedNameMessageLogged = true;
                }
                return name;
            }
            return decoded;
        }

        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            // The converter turns the program value into the form SharePoint expects before it is
            // stored under the internal name.
            value = _converter.ConvertToSharePoint(this, value);
            listItem[InternalName] = value;
        }

        public override bool IsLoaded(ListItem listItem)
        {
            // Checks the plain CSOM item, whereas ContainsField checks the change-tracked wrapper;
            // both test for the internal name.
            return listItem.FieldValues.ContainsKey(InternalName);
        }

        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            // A field missing from the item yields DefaultValue, so "[today]" and the Title rules
            // above also apply to unloaded fields.
            if (!ContainsField(listItem))
            {
                return DefaultValue;
            }
            var rawValue = listItem[InternalName];
            // Raw values go back through the same converter, which gets this definition and so can
            // use FieldType and DataType.
            return _converter.ConvertFromSharePoint(this, rawValue);
        }

        #endregion

        #region Methods

        protected bool ContainsField(SharePointListItemChangeTracker listItem)
        {
            return listItem.FieldValues.ContainsKey(InternalName);
        }

        #endregion
    }
}
