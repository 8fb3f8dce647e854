/*
 * Describes one SharePoint list field for the generic FieldDefinition model, combining the CSOM
 * Field object with attributes parsed from its SchemaXml. The constructor reads the schema once
 * into private fields, and most properties then answer from those fields or from the live Field.
 * FieldType maps the field's kind to SharePointFieldType, falling back to the schema type and then
 * to the runtime Field subclass through a static type table, and DataType derives the .NET type
 * from it. Values are read and written through a change tracker keyed by internal name, passing
 * through the SharePointFieldConverter on the way.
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

namespace Syrilix.SharePoint
{
    /// <summary>
    /// Defines a field of a SharePoint list, including mapping between SharePoints field types
    /// and .NET types.
    /// </summary>
    internal class SharePointFieldDefinition : FieldDefinition
    {
        private const string SELECT_TITLE_FIELD_NAME = "SelectTitle";
        /// <summary>
        /// Shared by all instances; filled by the first constructor call and then reused.
        /// </summary>
        private static IDictionary<Type, SharePointFieldType> _sharePointFieldTypes;

        private readonly bool _isSiteAdmin;
        private readonly SharePointFieldConverter _converter;
        private readonly Field _field;

        private string _displayName;
        private bool _isUnique;
        private int _maxLength;
        private int _decimals;
        private bool _renderXmlUsingPattern;
        private bool _linkToItemAllowed;

        /// <summary>
        /// Contains the Type as it is in the schema. Needed to record whether the field is a managed
        /// metadata field.
        /// </summary>
        private string _typeAsString;

        /// <summary>
        /// Limits the truncated-name warning to once per instance, because Name is decoded on every
        /// read.
        /// </summary>
        private bool _truncatedNameMessageLogged;

        /// <summary>
        /// Matches any decoded name that still contains '_x' followed by zero or more digits,
        /// anywhere in the text.
        /// </summary>
        private static readonly Regex _truncatedNameRegex =
            new Regex(@".*_x\d*", RegexOptions.Compiled);

        public SharePointFieldDefinition(bool isSiteAdmin, Field field, SharePointFieldConverter converter)
        {
            ErrorHandling.CheckForNull("field", field);

            _isSiteAdmin = isSiteAdmin;
            _converter = converter;
            _field = field;
            // The schema is parsed once here; an attribute that fails to parse falls back to its
            // default and logs a warning.
            XmlNode node = CreateXmlNode(field.SchemaXml);
            ExtractProperties(node);
            // MaxLength stays as read (-1 when absent), except that the built-in Title field gets
            // 255 when its value is not positive.
            if (_maxLength <= 0)
            {
                if (_field.Id.Equals(Constants.FieldIdTitle))
                {
                    _maxLength = 255;
                }

            }

            // The type table is filled here because FieldType relies on it for fields whose kind
            // is Invalid.
            InitializeSharePointFieldTypes();
        }

        /// <summary>
        /// Gets the DataType
        /// </summary>
        public override Type DataType
        {
            get
            {
                switch (FieldType)
                {
                    case SharePointFieldType.Number:
                        // Decimals comes from the schema and is -1 when absent, so only an
                        // explicit Decimals of 0 yields int; for example, Decimals 2 or a missing
                        // attribute yields double.
                        return _decimals == 0 ? typeof(int) : typeof(double);
                    case SharePointFieldType.DateTime:
                        return typeof(DateTime);
                    case SharePointFieldType.Boolean:
                        return typeof(bool);
                    case SharePointFieldType.Lookup:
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
        /// Gets the IsRequired.
        /// </summary>
        public override bool IsRequired
        {
            get
            {
                // Fields that only site collection admins may write are never reported as
                // required, whatever the Field says.
                if (SharePointFieldConfiguration.IsOnlySiteCollectionAdminWriteable(Name)) return false;
                return _field.Required;
            }
        }

        /// <summary>
        /// Gets the IsVirtual - always false.
        /// </summary>
        public override bool IsVirtual
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the IsUnique
        /// </summary>
        public override bool IsUnique
        {
            get
            {
                return _isUnique;
            }
        }

        /// <summary>
        /// Gets the MaxLength
        /// </summary>
        public override int MaxLength
        {
            get
            {
                return _maxLength;
            }
        }

        /// <summary>
        /// Gets the DisplayName
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return _displayName;
            }
        }

        /// <summary>
        /// Does it make sense to copy this filed when auto-mapping 
        /// this list.
        /// </summary>
        public override bool ExcludeFromAutomapping
        {
            get
            {
                // System users do not exist on the other lists and throws NullReferenceException in SP2013
                return FieldType == SharePointFieldType.User;
            }
        }

        /// <summary>
        /// Gets the Name as HTML decoded.
        /// </summary>
        public override string Name
        {
            get
            {
                // Decodes XML name escapes, so that for example 'My_x0020_Field' becomes 'My
                // Field'; DecodeName keeps some names undecoded.
                return DecodeName(_field.InternalName);
            }
        }

        public override bool IsExcluded
        {
            get
            {
                // A field is excluded when linking to the item is prohibited, when
                // RenderXMLUsingPattern is true, or when its internal name is SelectTitle.
                return !_linkToItemAllowed || _renderXmlUsingPattern || InternalName == SELECT_TITLE_FIELD_NAME;
            }
        }

        public override bool IsHidden
        {
            get
            {
                return _field.Hidden;
            }
        }

        public bool IsManagedMetaData
        {
            get
            {
                // Used by FieldType when the field kind is Invalid; the single-value and
                // multi-value taxonomy type names both count.
                return _typeAsString == "TaxonomyFieldType" || _typeAsString == "TaxonomyFieldTypeMulti";
            }
        }

        public override object DefaultValue
        {
            get
            {
                // The checks run in order: '[today]' gives today's local date at midnight, an
                // empty default for a non-string type gives null, the Title field always gives an
                // empty string, and anything else returns the raw default text.
                if (_field.DefaultValue == "[today]")
                {
                    return DateTime.Now.Date;
                }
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
                // The CSOM FieldTypeKind name is parsed into SharePointFieldType by name, so the
                // two enums must share names; an unknown name makes Enum.Parse throw.
                var fieldType = (SharePointFieldType)Enum.Parse(typeof(SharePointFieldType), _field.FieldTypeKind.ToString());
                if (fieldType != SharePointFieldType.Invalid)
                {
                    return fieldType;
                }
                if (IsManagedMetaData)
                {
                    return SharePointFieldType.ManagedMetadata;
                }
                // Reached only when the kind is Invalid and the field is not managed metadata.
                // Every table key that the Field instance is assignable to matches, so a subclass
                // also matches entries for its base classes; the first match enumerated wins, and
                // no match leaves Invalid.
                SharePointFieldType[] fieldsTypes =
                    (from x in _sharePointFieldTypes.Keys
                     where x.IsInstanceOfType(_field)
                     select _sharePointFieldTypes[x]).ToArray();
                if (fieldsTypes.Any())
                {
                    fieldType = fieldsTypes.First();
                }
                return fieldType;
            }
        }

        public string Group
        {
            get
            {
                return _field.Group;
            }
        }

        public Guid Id
        {
            get
            {
                return _field.Id;
            }
        }

        public override string InternalName
        {
            get
            {
                return _field.InternalName;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                // Admin-only fields are writable exactly for site collection admins, ignoring the
                // Field's own read-only flag; other fields are read-only when CSOM marks them so
                // or when they are attachments.
                if (SharePointFieldConfiguration.IsOnlySiteCollectionAdminWriteable(Name))
                {
                    return !_isSiteAdmin;
                }
                return _field.ReadOnlyField || FieldType == SharePointFieldType.Attachments;
            }
        }

        #region methods

        protected static XmlNode CreateXmlNode(string schema)
        {
            using (var sr = new StringReader(schema))
            using (var xtr = new XmlTextReader(sr))
            {
                // No resolver is set, so external DTDs or entities referenced by the schema are
                // not fetched.
                xtr.XmlResolver = null;
                XmlDocument doc = new XmlDocument();
                // Only the first node of the schema text is read and returned.
                return doc.ReadNode(xtr);
            }
        }

        private void ExtractProperties(XmlNode node)
        {
            _isUnique = ReadNodeValue(node, "IsUnique", false);
            _decimals = ReadNodeValue(node, "Decimals", -1);
            _maxLength = ReadNodeValue(node, "MaxLength", -1);
            _displayName = ReadNodeValue(node, "DisplayName", string.Empty);
            _renderXmlUsingPattern = ReadNodeValue(node, "RenderXMLUsingPattern", false);
            _typeAsString = ReadNodeValue(node, "Type", string.Empty);

            string linkToItemAllowedAsString = ReadNodeValue(node, "LinkToItemAllowed", "");

            // Any value other than 'prohibited', in any letter case and including an absent
            // attribute, allows linking to the item.
            _linkToItemAllowed = linkToItemAllowedAsString.ToLower() != "prohibited";
        }

        /// <summary>
        /// Only a FormatException is caught and turned into a warning plus the default; any other
        /// exception from ReadAttribute propagates to the constructor.
        /// </summary>
        private static T ReadNodeValue<T>(XmlNode node, string name, T defaultValue)
        {
            try
            {
                return node.ReadAttribute<T>(name, defaultValue);
            }
            catch (FormatException ex)
            {
                Logger.Write(LoggingLevel.Warning, "The field-property '{0}' could not be read: {1} Default value '{2}' will be assumed.", name, ex.Message, defaultValue);
                return defaultValue;
            }
        }

        private static void InitializeSharePointFieldTypes()
        {
            // Returns at once when the table already exists, so later constructions reuse it.
            if (_sharePointFieldTypes != null) return;
            _sharePointFieldTypes = new Dictionary<Type, SharePointFieldType>
                                        {
                                            {
                                                typeof(FieldCalculated),
                                                SharePointFieldType.Calculated
                                                },
                                            {
                                                typeof(FieldChoice),
                                                SharePointFieldType.Choice
                                                },
                                            {
                                                typeof(FieldComputed),
                                                SharePointFieldType.Computed
                                                },
                                            {
                                                typeof(FieldCurrency),
                                                SharePointFieldType.Currency
                                                },
                                            {
                                                typeof(FieldDateTime),
                                                SharePointFieldType.DateTime
                                                },
                                            {
                                                typeof(FieldGuid),
                                                SharePointFieldType.Guid
                                                },
                                            {
                                                typeof(FieldLookup),
                                                SharePointFieldType.Lookup
                                                },
                                            {
                                                typeof(FieldMultiChoice),
                                                SharePointFieldType.MultiChoice
                                                },
                                            {
                                                typeof(FieldNumber),
                                                SharePointFieldType.Number
                                                },
                                            {
                                                typeof(FieldMultiLineText),
                                                SharePointFieldType.Note
                                                },
                                            {
                                                typeof(FieldText),
                                                SharePointFieldType.Text
                                                },
                                            {
                                                typeof(FieldUrl),
                                                SharePointFieldType.URL
                                                },
                                            {
                                                typeof(FieldUser),
                                                SharePointFieldType.User
                                                }
                                        };
        }

        private string DecodeName(string name)
        {
            ErrorHandling.CheckForNull("name", name);
            string result = XmlConvert.DecodeName(name);
            if (result == null)
                return null;
            // When the decoded text still contains '_x', as with a shortened escape such as
            // 'Long_x002', the raw internal name is returned undecoded and the warning is logged
            // once per instance.
            if (_truncatedNameRegex.IsMatch(result))
            {
                if (!_truncatedNameMessageLogged)
                {
                    Logger.Write(LoggingLevel.Warning, Texts.TruncatedFieldNameWarningMessage, name, DisplayName);
                    _truncatedNameMessageLogged = true;
                }
                return name;

            }
            return result;
        }

        public override void SetValue(SharePointListItemChangeTracker listItem, object value)
        {
            // The converter turns the .NET value into SharePoint form, which is stored under the
            // internal name rather than the decoded Name.
            value = _converter.ConvertToSharePoint(this, value);
            listItem[InternalName] = value;
        }

        /// <summary>
        /// Checks the raw ListItem, whereas ContainsField below checks the change tracker.
        /// </summary>
        public override bool IsLoaded(ListItem listItem)
        {
            return listItem.FieldValues.ContainsKey(InternalName);
        }

        public override object GetValue(SharePointListItemChangeTracker listItem)
        {
            // A field missing from the tracker's values yields DefaultValue directly, without
            // passing through the converter.
            if (!ContainsField(listItem))
            {
                return DefaultValue;
            }
            // The raw value is read by internal name and converted to .NET form by the converter.
            object result = listItem[InternalName];
            return _converter.ConvertFromSharePoint(this, result);
        }

        protected bool ContainsField(SharePointListItemChangeTracker listItem)
        {
            return listItem.FieldValues.ContainsKey(InternalName);
        }

        #endregion

    }
}
