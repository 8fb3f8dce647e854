/*
 * Turns an EDMX metadata string into an ODataModel whose roots are entity types followed by entity
 * sets. The static Parse builds an instance, and the instance then works in a fixed order. First
 * it reads associations and schema aliases, then it registers enum and complex types in the type
 * provider, then it resolves entity types with base-type inheritance. Navigation properties are
 * added only after every entity type exists. Aliases must be known before any ResolveAlias call,
 * and complex types must be registered before CreateProperty looks up a property's type.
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
    internal class EdmParser
    {
        private static readonly PathUtility _pathUtility = PathUtility.Property;
        /// <summary>
        /// Captures the text inside the last parenthesised group, so "Collection(NS.Order)" yields
        /// "NS.Order" when used with Replace and "$1".
        /// </summary>
        private static readonly Regex _collectionRegex = new Regex(@".*\(([^\)]+)\)", RegexOptions.Compiled);

        private readonly XDocument _document;
        private readonly EdmNamespaceHandler _namespaceHandler;
        private readonly ODataTypeProvider _typeProvider;
        /// <summary>
        /// Filled at the start of the instance Parse. When it is empty, CreateNavigationProperty
        /// reads Type directly from the NavigationProperty element instead of from an association
        /// end.
        /// </summary>
        private List<XElement> _associations;
        /// <summary>
        /// Maps each schema Alias to its Namespace and is used by ResolveAlias; it stays unset
        /// until CollectNamespaceAliases runs.
        /// </summary>
        private IDictionary<string, string> _aliases;

        private EdmParser(XDocument document)
        {
            _document = document;
            _namespaceHandler = new EdmNamespaceHandler(_document);
            _typeProvider = new ODataTypeProvider();
        }

        public static ODataModel Parse(string edmxDocument)
        {
            // A null string and an empty string both end here with ArgumentNullException, before
            // any XML parsing happens.
            if (string.IsNullOrEmpty(edmxDocument)) throw new ArgumentNullException("edmxDocument");

            Logger.Write(LoggingLevel.Verbose, "Parsing EDMX-metadata document.");

            EdmParser parser = new EdmParser(XDocument.Parse(edmxDocument));
            ODataModel model = parser.Parse();

            Logger.Write(LoggingLevel.Verbose,
                "EDMX-metadata document parsed: {0} entity-set(s) and {1} entity-type(s).", model.EntitySets.Count(),
                model.EntityTypes.Count());

            return model;
        }

        private ODataModel Parse()
        {
            _associations = _document.Descendants(_namespaceHandler.Edm + "Association").ToList();

            CollectNamespaceAliases();
            CollectDeclaredTypes();

            // ToList materialises the resolved entity types, so the entity sets appended by Concat
            // look up types in this fixed list.
            IEnumerable<ODataProperty> entityTypes = GetEntityTypes().ToList();
            entityTypes = entityTypes.Concat(CreateEntitySets(entityTypes));

            return new ODataModel(entityTypes);
        }

        private void CollectNamespaceAliases()
        {
            // ToDictionary throws if two schemas declare the same alias, and only schemas that
            // carry an Alias attribute are included.
            _aliases = _document.Descendants(_namespaceHandler.Edm + "Schema").Where(x => x.Attribute("Alias") != null).ToDictionary(x => x.Attribute("Alias")?.Value, x => x.Attribute("Namespace")?.Value);
        }

        private void CollectDeclaredTypes()
        {
            // Every enum type is registered under its full name as a string type, and the property
            // list it is given is ignored.
            CollectDeclaredTypes("EnumType", (string name, IEnumerable<ODataProperty> properties) => new ODataType(name, typeof(string)));
            CollectDeclaredComplexTypes();
        }

        private void CollectDeclaredTypes(string elementName, Func<string, IEnumerable<ODataProperty>, ODataType> typeCreation)
        {
            foreach (
                XElement typeElement in _document.Descendants(_namespaceHandler.Edm + elementName).ToList())
            {
                AddType(typeElement, typeCreation);
            }
        }

        private void CollectDeclaredComplexTypes()
        {
            // Each ComplexType element is keyed by its full name, and the ODataType Resolve
            // overload is handed a callback for fetching a base type by name.
            TypeResolver<XElement, ODataType> resolver = new TypeResolver<XElement, ODataType>(
            _document.Descendants(_namespaceHandler.Edm + "ComplexType").ToList(),
            GetFullTypeName,
            Resolve);

            foreach (ODataType type in resolver.Resolve())
            {
                _typeProvider.Add(type);
            }
        }

        private IEnumerable<ODataProperty> GetEntityTypes()
        {
            List<XElement> entityTypeElements = _document.Descendants(_namespaceHandler.Edm + "EntityType").ToList();

            TypeResolver<XElement, ODataProperty> resolver = new TypeResolver<XElement, ODataProperty>(
                entityTypeElements,
                GetFullTypeName,
                Resolve);

            // Keys ignore case, so two entity types whose full names differ only by case make
            // ToDictionary throw.
            Dictionary<string, ODataProperty> entityTypes = resolver.Resolve().ToDictionary(x => x.TypeName, x => x,
                StringComparer.CurrentCultureIgnoreCase);
            AddNavigationProperties(entityTypeElements, entityTypes);

            return entityTypes.Values;
        }

        private void AddNavigationProperties(IEnumerable<XElement> entityTypeElements, IReadOnlyDictionary<string, ODataProperty> entityTypes)
        {
            // Add navigation properties after all properties and sub-properties are set for all entity-types:
            foreach (XElement entityTypeElement in entityTypeElements)
            {
                string fullTypeName = GetFullTypeName(entityTypeElement);
                // This indexer throws if the name is absent, so the continue below only skips
                // entries that are stored as null.
                ODataProperty rootProperty = entityTypes[fullTypeName];
                if (rootProperty == null) continue;

                IEnumerable<ODataProperty> navigationProperties = entityTypeElement.Elements(_namespaceHandler.Edm + "NavigationProperty")
                                           .Select(x => CreateNavigationProperty(x, entityTypes));

                rootProperty.AddSubProperties(navigationProperties);
            }
        }

        private ODataProperty Resolve(string entityTypeName, XElement element, Func<string, ODataProperty> innerResolve)
        {
            // An absent BaseType becomes an empty string, and an alias prefix is swapped for its
            // namespace before the lookup.
            string baseTypeName = element.ReadAttributeValue("BaseType", string.Empty).Then(ResolveAlias);
            List<ODataProperty> properties = GetProperties(element).ToList();

            IEnumerable<string> keys = CreateKeyFields(element);

            // AddBaseTypeProperties throws ArgumentOutOfRangeException when the base type is
            // unknown. The catch logs it, and the type keeps only its own properties and keys.
            try
            {
                AddBaseTypeProperties(innerResolve, baseTypeName, properties);
                // Keys are inherited from the base type only when the element declares no Key of
                // its own.
                if (!keys.Any() && !string.IsNullOrWhiteSpace(baseTypeName)) keys = innerResolve(baseTypeName).KeyProperties;
            }
            catch (ArgumentOutOfRangeException)
            {
                Logger.Write(LoggingLevel.Warning,
                    "The type '{0}', which is specified to be the base type of '{1}' could not be found! Properties inherited from the base-type will not be available.",
                    baseTypeName, entityTypeName);
            }

            return new ODataProperty(string.Empty, entityTypeName, keys, false, properties);
        }

        private static void AddBaseTypeProperties(Func<string, ODataProperty> innerResolve, string baseTypeName, List<ODataProperty> properties)
        {
            if (string.IsNullOrWhiteSpace(baseTypeName)) return;

            ODataProperty baseType = innerResolve(baseTypeName);

            if (baseType == null) throw ErrorHandling.CreateException<ArgumentOutOfRangeException>("Unknown base type '{0}'!", baseTypeName);

            foreach (ODataProperty baseProperty in baseType.SubProperties)
            {
                // Properties declared on the derived type win. If it declares "id" and the base
                // has "Id", the base one is dropped because names are compared ignoring case.
                if (!properties.Any(x => x.Name.EqualsIgnoreCase(baseProperty.Name))) properties.Add(baseProperty);
            }
        }

        private ODataProperty CreateNavigationProperty(XElement navigationPropertyElement, IReadOnlyDictionary<string, ODataProperty> entityTypes)
        {
            string newPropertyName = navigationPropertyElement.Attribute("Name")?.Value;

            XElement toEnd = navigationPropertyElement;
            // In the association form, Relationship names an Association and ToRole names one of
            // its End elements. That End element supplies the target Type and Multiplicity.
            if (_associations.Any())
            {
                string relationship = navigationPropertyElement.Attribute("Relationship").Value;
                string relationshipWithoutNamespace = GetNameWithoutNamespace(relationship);
                string toRole = navigationPropertyElement.Attribute("ToRole").Value;
                // The namespace is stripped first, so a Relationship of "NS.Order_Customer" is
                // matched against an Association named "Order_Customer". Either First call throws
                // if nothing matches.
                toEnd = _associations.First(x => x.Attribute("Name").Value == relationshipWithoutNamespace).Descendants(_namespaceHandler.Edm + "End")
                    .First(x => x.Attribute("Role").Value == toRole);
            }

            string newPropertyType = toEnd.Attribute("Type").Value;
            Type newPropertyTypeObject = typeof(object);

            // A Collection(...) wrapper is unwrapped and marks a collection, and a Multiplicity of
            // "*" on an association end does the same. Any other target keeps the object type.
            if (_collectionRegex.IsMatch(newPropertyType))
            {
                newPropertyType = _collectionRegex.Replace(newPropertyType, "$1");
                newPropertyTypeObject = typeof(IEnumerable<object>);
            }
            else if (toEnd.Attribute("Multiplicity")?.Value == "*")
            {
                newPropertyTypeObject = typeof(IEnumerable<object>);
            }

            string resolvedPropertyType = ResolveAlias(newPropertyType);
            // The target must be a known entity type, or the indexer throws. The navigation
            // property reuses that type's keys and sub-properties.
            ODataProperty type = entityTypes[resolvedPropertyType];

            return new ODataProperty(newPropertyName, resolvedPropertyType, newPropertyTypeObject, type.KeyProperties, true, type.SubProperties);
        }

        /// <summary>
        /// Returns the part after the last dot, for example "NS.Sub.Rel" becomes "Rel". A name
        /// without a dot is returned unchanged.
        /// </summary>
        private static string GetNameWithoutNamespace(string fullname)
        {
            int lastDot = fullname.LastIndexOf('.');

            if (lastDot < 0) return fullname;

            return fullname.Substring(lastDot + 1);
        }

        /// <summary>
        /// This is the complex-type counterpart of the entity Resolve. It merges base-type
        /// properties the same way but has no try/catch and no keys.
        /// </summary>
        private ODataType Resolve(string complexTypeName, XElement element, Func<string, ODataType> subResolve)
        {
            string baseTypeName = element.ReadAttributeValue("BaseType", string.Empty).Then(ResolveAlias);
            List<ODataProperty> properties = GetProperties(element).ToList();

            if (!string.IsNullOrWhiteSpace(baseTypeName))
            {
                ODataType baseType = subResolve(baseTypeName);

                foreach (ODataProperty baseProperty in baseType.Properties)
                {
                    if (!properties.Any(x => x.Name.EqualsIgnoreCase(baseProperty.Name))) properties.Add(baseProperty);
                }
            }

            // Complex types are registered with object as their CLR type and carry their merged
            // property list.
            return new ODataType(complexTypeName, typeof(object), properties);
        }

        /// <summary>
        /// Used for enum types. The full name and the element's Property children are handed to the
        /// creation callback, and the result is added to the provider.
        /// </summary>
        private void AddType(XElement typeElement, Func<string, IEnumerable<ODataProperty>, ODataType> typeCreation)
        {
            string fullName = GetFullTypeName(typeElement);
            IEnumerable<ODataProperty> properties = GetProperties(typeElement);

            _typeProvider.Add(typeCreation(fullName, properties));
        }

        private IEnumerable<string> CreateKeyFields(XContainer entityTypeElement)
        {
            XElement keysElement = entityTypeElement.Element(_namespaceHandler.Edm + "Key");
            // A missing Key element gives an empty list, which lets Resolve fall back to the base
            // type's keys.
            if (keysElement == null) return new string[0];

            return keysElement.Elements(_namespaceHandler.Edm + "PropertyRef").Select(x => x.Attribute("Name").Value);
        }

        private IEnumerable<ODataProperty> GetProperties(XContainer entityTypeElement)
        {
            return
                entityTypeElement.Elements(_namespaceHandler.Edm + "Property")
                    .Select(CreateProperty)
                    .Where(x => x != null);
        }

        private ODataProperty CreateProperty(XElement propertyElement)
        {
            string propertyName = propertyElement.Attribute("Name").Value;
            string propertyType = propertyElement.Attribute("Type").Value;

            // Stream and geography-point properties are skipped by returning null, and
            // GetProperties filters the nulls out.
            if (propertyType.EqualsIgnoreCase("Edm.Stream") || 
                propertyType.EqualsIgnoreCase("Edm.GeographyPoint")) return null;

            // The type name must already be known to the provider, which is why enum and complex
            // types are collected before entity types.
            ODataType type = _typeProvider.Get(ResolveAlias(propertyType));
            Type typeInfo = type.Type;

            // Nullable defaults to true when the attribute is missing.
            bool nullable = propertyElement.ReadAttributeValue("Nullable", true);

            // Without a DefaultValue, a nullable property defaults to null and a non-nullable one
            // defaults to its CLR type's default.
            object defaultValue = propertyElement.ReadAttributeValue(typeInfo, "DefaultValue", nullable ? null : typeInfo.GetDefaultValue());

            // -1 stands for unlimited, and "max" maps to it. An unparseable value such as "abc"
            // logs a warning and also becomes -1.
            string maxLengthValue = propertyElement.ReadAttributeValue<string>("MaxLength", "-1");
            if (maxLengthValue.EqualsIgnoreCase("max")) maxLengthValue = "-1";

            long maxLength;
            if (!long.TryParse(maxLengthValue, out maxLength))
            {
                Logger.Write(LoggingLevel.Warning,
                    "The value '{0}' in the 'MaxLength'-attribute for OData-property '{1}' in the EDM-Schema is invalid, since it could not be converted into a long-value! The length of this field will be treated as unlimited.",
                    maxLengthValue, propertyName);
                maxLength = -1;
            }

            // A complex-typed property becomes a nested property with no keys that carries the
            // complex type's properties. Any other type becomes a scalar property with
            // nullability, default value and length.
            if (type.Properties.Any()) 
                return new ODataProperty(propertyName, type.Name, new string[0], false, type.Properties) { FcTargetPath = propertyElement.ReadAttributeValue<string>("FC_TargetPath", string.Empty)};

            return new ODataProperty(propertyName, type.Type, nullable, defaultValue, maxLength) { FcTargetPath = propertyElement.ReadAttributeValue<string>("FC_TargetPath", string.Empty) };
        }

        private IEnumerable<ODataProperty> CreateEntitySets(IEnumerable<ODataProperty> entityTypes)
        {
            // Lazily builds one property per EntitySet element, and it is evaluated only when the
            // combined sequence is enumerated.
            return _document.Descendants(_namespaceHandler.Edm + "EntitySet").Select(x => CreateEntitySet(x, entityTypes));
        }

        private ODataProperty CreateEntitySet(XElement entitySetElement, IEnumerable<ODataProperty> entityTypes)
        {
            string entitySetName = GetFullEntitySetName(entitySetElement);
            string typeName = ResolveAlias(entitySetElement.Attribute("EntityType").Value);

            // The entity set's type is matched by full name ignoring case. It is passed
            // through ResolveAlias, and First throws if no type matches.
            ODataProperty type = entityTypes.First(x => x.TypeName.EqualsIgnoreCase(typeName));
            return new ODataProperty(entitySetName, type.TypeName, type.KeyProperties, false, type.SubProperties);
        }

        private string GetFullTypeName(XElement element)
        {
            string name = element.Attribute("Name").Value;
            // The namespace comes from the nearest enclosing Schema, and First throws if the
            // element has no Schema ancestor.
            string @namespace = element.Ancestors(_namespaceHandler.Edm + "Schema").First().Attribute("Namespace").Value;

            return _pathUtility.Combine(@namespace, name);
        }

        private string GetFullEntitySetName(XElement element)
        {
            string name = element.Attribute("Name").Value;
            XElement container = element.Ancestors(_namespaceHandler.Edm + "EntityContainer").FirstOrDefault();
            string @namespace = string.Empty;

            // A container flagged IsDefaultEntityContainer adds no prefix, and neither does a
            // missing container. Any other container prefixes the set name with its own Name.
            if (container != null && !container.ReadAttributeValue("{http://schemas.microsoft.com/ado/2007/08/dataservices/metadata}IsDefaultEntityContainer", false))
                @namespace = container.Attribute("Name").Value;

            return _pathUtility.Combine(@namespace, name);
        }

        private string ResolveAlias(string typeName)
        {
            // Finds aliases that prefix the name followed by a dot. With alias "Self" for
            // "My.Namespace", "Self.Order" becomes "My.Namespace.Order". Only the first matching
            // alias is applied.
            KeyValuePair<string, string>[] result = _aliases.Where(x => typeName.StartsWith(x.Key + ".")).ToArray();

            if (!result.Any()) return typeName;

            KeyValuePair<string, string> first = result.First();
            return Regex.Replace(typeName, "^" + first.Key, first.Value);
        }
    }
}
