/*
 * Parses an EDMX metadata XML string into an ODataModel that holds entity types and entity sets.
 * The static Parse wraps the text in an XDocument, and the instance Parse then runs fixed steps.
 * It gathers Association elements and schema aliases first, then registers enum and complex types
 * in the type provider. Next it resolves entity types with base-type inheritance, attaches
 * navigation properties, and appends entity sets. The order matters: aliases and associations must
 * be filled before ResolveAlias and CreateNavigationProperty read them, and declared types must be
 * registered before CreateProperty looks them up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Xml;

namespace Syrilix.OData
{
    /// <summary>
    /// OData-Provider internal main class for parsing OData-EDMX-metadata-documents.
    /// </summary>
    internal class EdmParser
    {
        private static readonly PathUtility _pathUtility = PathUtility.Property;
        /// <summary>
        /// Greedy match that captures the text inside the last parentheses, e.g.
        /// "Collection(NS.Order)" gives group 1 "NS.Order"; replacing with "$1" swaps the matched
        /// part for that inner name.
        /// </summary>
        private static readonly Regex _collectionRegex = new Regex(@".*\(([^\)]+)\)", RegexOptions.Compiled);

        private readonly XDocument _document;
        private readonly EdmNamespaceHandler _namespaceHandler;
        private readonly ODataTypeProvider _typeProvider;

        /// <summary>
        /// Filled at the start of Parse; a non-empty list makes CreateNavigationProperty take the
        /// Relationship/ToRole path instead of the navigation element's own Type.
        /// </summary>
        private List<XElement> _associations;
        /// <summary>
        /// Maps each Schema Alias to its Namespace so that ResolveAlias can rewrite alias-prefixed
        /// type names.
        /// </summary>
        private IDictionary<string, string> _aliases;

        private EdmParser(XDocument document)
        {
            _document = document;
            _namespaceHandler = new EdmNamespaceHandler(_document);
            _typeProvider = new ODataTypeProvider();
        }

        /// <summary>
        /// Parse the given EDMX-metadata-document into an ODataSchema.
        /// </summary>
        /// <param name="edmxDocument">The EDMX-metadata-document to parse.</param>
        /// <returns>An ODataSchema containing all EntitySets defined in the document.</returns>
        public static ODataModel Parse(string edmxDocument)
        {
            // An empty string is rejected here too, with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(edmxDocument))
                throw new ArgumentNullException(nameof(edmxDocument));

            Logger.Write(LoggingLevel.Verbose, "Parsing EDMX-metadata document.");

            var parser = new EdmParser(XDocument.Parse(edmxDocument));
            ODataModel schema = parser.Parse();

            Logger.Write(LoggingLevel.Verbose, "EDMX-metadata document parsed: {0} entity-set(s) and {1} entity-type(s).",
                         schema.EntitySets.Count(), schema.EntityTypes.Count());

            return schema;
        }

        private ODataModel Parse()
        {
            // Must run before GetEntityTypes, because navigation properties are built from these
            // elements.
            _associations = _document.Descendants(_namespaceHandler.Edm + "Association")
                                     .ToList();

            CollectNamespaceAliases();
            CollectDeclaredTypes();
            // Materialised once, so entity types are resolved a single time and the same instances
            // are reused by CreateEntitySets.
            IEnumerable<ODataProperty> entityTypes = GetEntityTypes().ToList();
            // Entity sets are appended to the same sequence as the types; CreateEntitySets uses a
            // deferred Select, so sets are built when this sequence is enumerated.
            entityTypes = entityTypes.Concat(CreateEntitySets(entityTypes));

            return new ODataModel(entityTypes);
        }

        private void CollectNamespaceAliases()
        {
            // Only schemas with an Alias attribute are kept; two schemas with the same alias make
            // ToDictionary throw ArgumentException.
            _aliases = _document.Descendants(_namespaceHandler.Edm + "Schema")
                                .Where(x => x.Attribute("Alias") != null)
                                .ToDictionary(x => x.Attribute("Alias")?.Value, x => x.Attribute("Namespace")?.Value);
        }


        private void CollectDeclaredTypes()
        {
            // Enum types are registered as string-valued types and their properties are ignored.
            CollectDeclaredTypes("EnumType", (name, properties) => new ODataType(name, typeof(string)));

            // Runs after enums so that complex-type properties of enum type can be found through
            // _typeProvider.Get in CreateProperty.
            CollectDeclaredComplexTypes();
        }

        private void CollectDeclaredTypes(string elementName, Func<string, IEnumerable<ODataProperty>, ODataType> typeCreation)
        {
            foreach (XElement element in _document.Descendants(_namespaceHandler.Edm + elementName)
                                                  .ToList())
                AddType(element, typeCreation);
        }

        private void CollectDeclaredComplexTypes()
        {
            var elements = _document.Descendants(_namespaceHandler.Edm + "ComplexType")
                                    .ToList();

            // Keys elements by their namespace-qualified name and uses the ODataType overload of
            // Resolve, whose callback supplies already-resolved base types.
            var typeResolver = new TypeResolver<XElement, ODataType>(elements, GetFullTypeName, Resolve);
            foreach (ODataType type in typeResolver.Resolve())
                _typeProvider.Add(type);
        }

        private IEnumerable<ODataProperty> GetEntityTypes()
        {
            List<XElement> entityTypeElements = _document.Descendants(_namespaceHandler.Edm + "EntityType")
                                                         .ToList();

            var typeResolver = new TypeResolver<XElement, ODataProperty>(entityTypeElements, GetFullTypeName, Resolve);
            // Keyed by qualified type name with case-insensitive comparison; two entity types with
            // the same full name make ToDictionary throw.
            Dictionary<string, ODataProperty> entityTypes =
                typeResolver.Resolve()
                            .ToDictionary(x => x.TypeName, x => x, StringComparer.CurrentCultureIgnoreCase);

            // Navigation properties are added only after every entity type exists, because their
            // targets may be any entity type, including one declared later.
            AddNavigationProperties(entityTypeElements, entityTypes);

            return entityTypes.Values;
        }

        private void AddNavigationProperties(IEnumerable<XElement> entityTypeElements,
                                             IReadOnlyDictionary<string, ODataProperty> entityTypes)
        {
            foreach (XElement entityTypeElement in entityTypeElements)
            {
                string entityTypeName = GetFullTypeName(entityTypeElement);
                // The dictionary indexer throws KeyNotFoundException if the name is absent.
                ODataProperty entityType = entityTypes[entityTypeName];
                if (entityType != null)
                {
                    IEnumerable<ODataProperty> navigationProperties =
                        entityTypeElement.Elements(_namespaceHandler.Edm + "NavigationProperty")
                                         .Select(x => CreateNavigationProperty(x, entityTypes));
                    entityType.AddSubProperties(navigationProperties);
                }
            }
        }

        private ODataProperty Resolve(string entityTypeName, XElement element,
                                      Func<string, ODataProperty> innerResolve)
        {
            // BaseType defaults to an empty string when absent and is alias-resolved so that it
            // matches resolver keys.
            string baseTypeName = element.ReadAttributeValue<string>("BaseType", string.Empty)
                                         .Then(ResolveAlias);

            List<ODataProperty> properties = GetProperties(element).ToList();
            IEnumerable<string> keyFields = CreateKeyFields(element);

			// A missing base type is downgraded to a warning. The type is then returned with only
			// its own properties, and the key fallback below is skipped.
			try
			{
				AddBaseTypeProperties(innerResolve, baseTypeName, properties);
				// Keys are inherited only when the type declares no Key element of its own.
				if (!keyFields.Any() && !string.IsNullOrWhiteSpace(baseTypeName))
					keyFields = innerResolve(baseTypeName).KeyProperties;
			}
			catch (ArgumentOutOfRangeException)
			{
				Logger.Write(LoggingLevel.Warning, "The type '{0}', which is specified to be the base type of '{1}' could not be found! Properties inherited from the base-type will not be available.", baseTypeName, entityTypeName);
			}

            // Entity types are modelled as properties with an empty name; navigation properties
            // and entity sets later copy their keys and sub-properties.
            return new ODataProperty(string.Empty, entityTypeName, keyFields, false, properties);
        }


        private static void AddBaseTypeProperties(Func<string, ODataProperty> innerResolve, string baseTypeName,
                                                  List<ODataProperty> properties)
        {
            // No base type means nothing to inherit.
            if (string.IsNullOrWhiteSpace(baseTypeName))
                return;

            ODataProperty type = innerResolve(baseTypeName);
            if (type == null)
                throw ErrorHandling.CreateException<ArgumentOutOfRangeException>("Unknown base type '{0}'!",
                                                                                 baseTypeName);

            // Own properties win over inherited ones: with own "Id","Name" and base
            // "id","Created", only "Created" is added, because names compare case-insensitively.
            foreach (ODataProperty baseProperty in type.SubProperties)
                if (!properties.Any(x => x.Name.EqualsIgnoreCase(baseProperty.Name)))
                    properties.Add(baseProperty);
        }

        private ODataProperty CreateNavigationProperty(XElement navigationPropertyElement,
                                                       IReadOnlyDictionary<string, ODataProperty> entityTypes)
        {
            string name = navigationPropertyElement.Attribute("Name")?.Value;

            XElement propertyType = navigationPropertyElement;

            // With associations (v3), the target comes from the association End whose Role equals
            // ToRole. Otherwise (v4) the navigation element's own Type is used. First throws
            // InvalidOperationException if no association or End matches.
            if (_associations.Any())
            {
                // This is a v3-relationship
                string relationship = navigationPropertyElement.Attribute("Relationship").Value;
                // Associations are named without namespace, so "NS.Order_Customer" is matched as
                // "Order_Customer".
                string relationshipWithoutNamespace = GetNameWithoutNamespace(relationship);
                string toRole = navigationPropertyElement.Attribute("ToRole").Value;

                propertyType = _associations.First(x => x.Attribute("Name").Value == relationshipWithoutNamespace)
                                            .Descendants(_namespaceHandler.Edm + "End")
                                            .First(x => x.Attribute("Role").Value == toRole);
            }

            string typeName = propertyType.Attribute("Type").Value;

            Type type = typeof(object);
            // A v4 collection type such as "Collection(NS.Order)" is reduced to "NS.Order" and
            // typed as IEnumerable<object>; v3 ends mark many-valued targets with Multiplicity
            // "*".
            if (_collectionRegex.IsMatch(typeName))
            {
                typeName = _collectionRegex.Replace(typeName, "$1");
                type = typeof(IEnumerable<object>);
            }
            else if (propertyType.Attribute("Multiplicity")?.Value == "*")
            {
                type = typeof(IEnumerable<object>);
            }

            string entityTypeName = ResolveAlias(typeName);

            // The target must be a resolved entity type, or the indexer throws. The navigation
            // property reuses its keys and sub-properties.
            ODataProperty entityType = entityTypes[entityTypeName];
            return new ODataProperty(name, entityTypeName, type, entityType.KeyProperties, true,
                                     entityType.SubProperties);
        }

        private static string GetNameWithoutNamespace(string fullname)
        {
            // The text after the last dot, e.g. "A.B.C" gives "C"; a name without a dot is
            // returned unchanged.
            int index = fullname.LastIndexOf('.');
            if (index < 0)
                return fullname;

            return fullname.Substring(index + 1);
        }

        /// <summary>
        /// Complex-type counterpart of the entity Resolve. It has no key handling and does not
        /// catch a missing base type.
        /// </summary>
        private ODataType Resolve(string complexTypeName, XElement element, Func<string, ODataType> subResolve)
        {
            string baseTypeName = element.ReadAttributeValue<string>("BaseType", string.Empty)
                                         .Then(ResolveAlias);

            List<ODataProperty> properties = GetProperties(element).ToList();

            if (!string.IsNullOrWhiteSpace(baseTypeName))
            {
                ODataType baseType = subResolve(baseTypeName);

                // Inherited properties are merged with the same case-insensitive rule as for
                // entity types.
                foreach (ODataProperty baseProperty in baseType.Properties)
                    if (!properties.Any(x => x.Name.EqualsIgnoreCase(baseProperty.Name)))
                        properties.Add(baseProperty);
            }

            return new ODataType(complexTypeName, typeof(object), properties);
        }

        private void AddType(XElement typeElement, Func<string, IEnumerable<ODataProperty>, ODataType> typeCreation)
        {
            // The type is registered under its namespace-qualified name.
            string typeName = GetFullTypeName(typeElement);

            IEnumerable<ODataProperty> properties = GetProperties(typeElement);

            _typeProvider.Add(typeCreation(typeName, properties));
        }

        private IEnumerable<string> CreateKeyFields(XContainer entityTypeElement)
        {
            XElement keyElement = entityTypeElement.Element(_namespaceHandler.Edm + "Key");

            // No Key element gives an empty key list, which lets Resolve fall back to the base
            // type's keys.
            if (keyElement == null)
                return new string[0];

            // Keys are the Name attributes of each PropertyRef, in document order.
            return keyElement.Elements(_namespaceHandler.Edm + "PropertyRef")
                             .Select(x => x.Attribute("Name").Value);
        }

        private IEnumerable<ODataProperty> GetProperties(XContainer entityTypeElement)
        {
            // Unsupported properties, for which CreateProperty returns null, are dropped here.
            return from propertyElement
                       in entityTypeElement.Elements(_namespaceHandler.Edm + "Property")
                   select CreateProperty(propertyElement)
                   into property
                   where property != null
                   select property;
        }

        private ODataProperty CreateProperty(XElement propertyElement)
        {
            string name = propertyElement.Attribute("Name").Value;
            // Type names are alias-resolved before lookup so that "Self.Address" matches a type
            // registered under the real namespace.
            string typeName = ResolveAlias(propertyElement.Attribute("Type").Value);

            if (typeName.EqualsIgnoreCase("Edm.Stream") || typeName.EqualsIgnoreCase("Edm.GeographyPoint"))
                return null; // We cannot handle stream nor geography-point-properties

            ODataType type = _typeProvider.Get(typeName);
            Type valueType = type.Type;

            // Properties are nullable unless the Nullable attribute says otherwise.
            bool fieldNullable = propertyElement.ReadAttributeValue<bool>("Nullable", true);


            // Without a DefaultValue attribute, a nullable property defaults to null and a
            // non-nullable one to its value type's default.
            object defaultValue = propertyElement.ReadAttributeValue(valueType, "DefaultValue",
                                                                     fieldNullable ? null : valueType.GetDefaultValue());

            // Absent MaxLength and "max" both become -1, meaning unlimited; e.g. "50" gives 50.
            string lengthString = propertyElement.ReadAttributeValue<string>("MaxLength", "-1");

            if (lengthString.EqualsIgnoreCase("max"))
                lengthString = "-1";

            long fieldLength;
            // Unparsable lengths such as "abc" fall back to -1 after a warning instead of failing
            // the parse.
            if(!long.TryParse(lengthString, out fieldLength))
            {
                Logger.Write(LoggingLevel.Warning, "The value '{0}' in the 'MaxLength'-attribute for OData-property '{1}' in the EDM-Schema is invalid, since it could not be converted into a long-value! The length of this field will be treated as unlimited.", lengthString, name);
                fieldLength = -1;
            }

            // A property whose type has sub-properties, i.e. a complex type, becomes a structured
            // property with no keys. Other properties become scalar properties carrying
            // nullability, default and length.
            if (type.Properties.Any())
            {
                return new ODataProperty(name, type.Name, new string[0], false, type.Properties)
                       {
                           FcTargetPath = propertyElement.ReadAttributeValue<string>("FC_TargetPath", string.Empty)
                       };
            }

            return new ODataProperty(name, type.Type, fieldNullable, defaultValue, fieldLength)
                   {
                       FcTargetPath = propertyElement.ReadAttributeValue<string>("FC_TargetPath", string.Empty)
                   };
        }

        private IEnumerable<ODataProperty> CreateEntitySets(IEnumerable<ODataProperty> entityTypes)
        {
            // Every EntitySet element anywhere in the document becomes an entity set.
            return _document.Descendants(_namespaceHandler.Edm + "EntitySet")
                            .Select(x => CreateEntitySet(x, entityTypes));
        }

        private ODataProperty CreateEntitySet(XElement entitySetElement, IEnumerable<ODataProperty> entityTypes)
        {
            string entitySetName = GetFullEntitySetName(entitySetElement);
            string typeName = ResolveAlias(entitySetElement.Attribute("EntityType").Value);

            // Matched case-insensitively against resolved entity types; First throws if the
            // referenced type was not found.
            ODataProperty entityType = entityTypes.First(x => x.TypeName.EqualsIgnoreCase(typeName));
            return new ODataProperty(entitySetName, entityType.TypeName, entityType.KeyProperties, false,
                                     entityType.SubProperties);
        }

        private string GetFullTypeName(XElement element)
        {
            XElement parent = element;
            string name = element.Attribute("Name").Value;
            // The namespace comes from the nearest enclosing Schema, so a type element outside any
            // Schema makes First throw.
            string ns = parent.Ancestors(_namespaceHandler.Edm + "Schema")
                              .First()
                              .Attribute("Namespace")
                              .Value;

            return _pathUtility.Combine(ns, name);
        }

        private string GetFullEntitySetName(XElement element)
        {
            string name = element.Attribute("Name").Value;

            XElement container = element.Ancestors(_namespaceHandler.Edm + "EntityContainer")
                                        .FirstOrDefault();
            string ns = string.Empty;
            // Set names are qualified with the container name only when the container is not
            // flagged IsDefaultEntityContainer; otherwise, or with no container, the namespace is
            // empty.
            if (container != null &&
                !container.ReadAttributeValue<bool>("{http://schemas.microsoft.com/ado/2007/08/dataservices/metadata}IsDefaultEntityContainer", false))
                ns = container.Attribute("Name").Value;

            return _pathUtility.Combine(ns, name);
        }

        private string ResolveAlias(string typeName)
        {
            // Finds aliases that prefix the name followed by a dot, e.g. alias "Self" for "My.Ns"
            // turns "Self.Order" into "My.Ns.Order". Names without a known alias are returned
            // unchanged.
            KeyValuePair<string, string>[] keyValuePairs = _aliases.Where(x => typeName.StartsWith(x.Key + "."))
                                                                   .ToArray();

            if (!keyValuePairs.Any())
                return typeName;

            KeyValuePair<string, string> match = keyValuePairs.First();

            return Regex.Replace(typeName, "^" + match.Key, match.Value);
        }
    }
}
