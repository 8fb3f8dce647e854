/*
 * Builds, once per instance and only when first needed, the list of Exchange property definitions
 * for item type T. It reflects over T's property tree, pairs each reflected property with the
 * schema entries whose names match it, and appends the given virtual properties. Lookups by name
 * go through a cache that resolves misses with FindProperty. GetProperties checks a list of
 * requested names against the full list, then filters that list and always keeps ID. A name that
 * is unknown or unsupported ends in an exception, never a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Syrilix.Common;

using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
    /// <summary>
    /// Provides functions to get information about Exchange properties
    /// like all available properties and requested properties.
    /// The <see cref="ExchangePropertyDefinition"/> provided can be
    /// mapped to <see cref="PropertyDefinitionBase"/> objects to
    /// be used by <see cref="ExchangeService"/>.
    /// </summary>
    internal class PropertyManager<T> : IEnumerable<ExchangePropertyDefinition>
        where T : Item
    {
        private readonly PathUtility _pathUtility = PathUtility.Property;

        private readonly ExchangeVersion _version;
        private readonly IEnumerable<PropertyDefinitionBase> _schema;
        private readonly IEnumerable<ExchangePropertyDefinition> _virtualProperties;
        private readonly Cache<string, ExchangePropertyDefinition> _propertyCache;
        /// <summary>
        /// Null until AvailableProperties first builds the list, which is then reused for every
        /// later call.
        /// </summary>
        private IEnumerable<ExchangePropertyDefinition> _properties;

        public PropertyManager(IEnumerable<PropertyDefinitionBase> schema,
                               IEnumerable<ExchangePropertyDefinition> virtualProperties,
                               ExchangeVersion version)
        {
            // Where is deferred, so the lambda reads _version when the schema is enumerated, after
            // the constructor has already set it.
            _schema = schema.Where(property => property.Version <= _version);
            _virtualProperties = virtualProperties;
            _version = version;

            // A cache miss is resolved by FindProperty, so looking up an unknown name throws
            // instead of yielding a definition.
            _propertyCache = new Cache<string, ExchangePropertyDefinition>(
                FindProperty, int.MaxValue);
        }

        private IEnumerable<ExchangePropertyDefinition> AvailableProperties
        {
            get { return _properties ?? (_properties = CreatePropertyDefinitions()); }
        }

        private ExchangePropertyDefinition FindProperty(string name)
        {
            // Case-insensitive exact match on the definition name, so "subject" finds a definition
            // named "Subject". HandleUnknownProperty throws in every branch, so this method never
            // returns null.
            ExchangePropertyDefinition property =
                AvailableProperties.FirstOrDefault(
                    x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

            if (property == null)
                HandleUnknownProperty(name);

            return property;
        }

        private IEnumerable<ExchangePropertyDefinition> CreatePropertyDefinitions()
        {
            var propertyConverters = new List<Reflection.PropertyConverters.IPropertyConverter>
            {
                new IdPropertyConverter(),
                new StringListConverter(),
            };

            var completeTypes = new List<Type>
            {
                typeof(string),
                typeof(Recurrence),
                typeof(TimeZoneInfo),
            };

            var stopMembers = new System.Linq.Expressions.Expression<Func<T, object>>[]
            {
                x => x.Service
            };

            var properties =
                Reflection.Reflect.GetPropertyHierarchy<T>(propertyConverters, completeTypes, stopMembers);

            // Reflected definitions come before the virtual ones, so FindProperty's FirstOrDefault
            // prefers a reflected definition when both share a name.
            return CreateReflectionProperties(properties).Concat(_virtualProperties);
        }

        private IEnumerable<ExchangePropertyDefinition> CreateReflectionProperties(
            IEnumerable<Reflection.IProperty> properties)
        {
            var definitions = new List<ExchangePropertyDefinition>();
            var substitutionPropertyFactory = new SubstitutionPropertyFactory(_version, typeof(T));

            foreach (Reflection.IProperty property in properties)
            {
                // Collects every schema entry matching this property path. A property with none is
                // left out entirely, even if a substitute exists for it.
                var exchangeProperties = GetExchangeProperties(property.Name).ToArray();

                if (!exchangeProperties.Any())
                    continue;

                // A substitute replaces the reflected definition only when a prototype matches
                // this name, T and the version. Otherwise the matched schema entries stay bound to
                // the reflected property.
                if (substitutionPropertyFactory.HasSubstitute(property))
                    definitions.Add(substitutionPropertyFactory.GetSubstitute(property));
                else
                    definitions.Add(new ReflectionExchangePropertyDefinition(property, exchangeProperties, PropertyConfiguration.IsPublic(property.Name)));
            }

            return definitions;
        }

        private IEnumerable<PropertyDefinitionBase> GetExchangeProperties(string propertyName)
        {
            // An unsupported name for this version yields no schema entries, which drops the
            // property in CreateReflectionProperties.
            if (PropertyConfiguration.IsUnsupported(propertyName, _version))
                return new PropertyDefinitionBase[] { };

            return _schema.Where(property => NameIsMatch(property, propertyName));
        }

        private bool NameIsMatch(PropertyDefinitionBase property, string propertyName)
        {
            string propertyDefinitionName = property.ToString();

            var indexedProperty = property as IndexedPropertyDefinition;

            // Indexed definitions match their Index as a whole dot-separated segment anywhere in
            // the name: an Index of "Home" matches "Addresses.Home.Street". Other definitions
            // match their string form only as the leading segment: "Subject" matches "Subject" and
            // "Subject.Length" but not "MySubject".
            if (indexedProperty != null)
            {
                propertyDefinitionName = indexedProperty.Index;
                return System.Text.RegularExpressions.Regex.IsMatch(
                    propertyName,
                    @"(\.|^)" + propertyDefinitionName + @"(\.|$)");
            }
            else
            {
                return System.Text.RegularExpressions.Regex.IsMatch(
                    propertyName,
                    @"^" + propertyDefinitionName + @"(\.|$)");
            }
        }

        private void HandleUnknownProperty(string name)
        {
            // Both branches throw. An unsupported name is reported separately from a name that T
            // simply does not have.
            if (PropertyConfiguration.IsUnsupported(name, _version))
                throw ErrorHandling.CreateException(Syrilix_Exchange_Texts.UnsupportedPropertyErrorMessage, name);

            throw new InvalidOperationException(string.Format(Syrilix_Exchange_Texts.UnknownItemPropertyErrorMessage, name, typeof(T).Name));
        }

        #region IEnumerable<ExchangePropertyDefinition> Members

        public IEnumerator<ExchangePropertyDefinition> GetEnumerator()
        {
            return AvailableProperties.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public IEnumerable<ExchangePropertyDefinition> GetProperties(IEnumerable<string> propertyNames)
        {
            // Materialized once, so the check and the selection both see the same names.
            var propertyNamesArray = propertyNames.ToArray();
            CheckPropertyNames(AvailableProperties.Cast<IExchangePropertyDefinition>(), propertyNamesArray);

            return SelectProperties(AvailableProperties, propertyNamesArray);
        }

        private void CheckPropertyNames(IEnumerable<IExchangePropertyDefinition> properties, IEnumerable<string> propertyNames)
        {
            // Keeps only the requested names that no available definition accepts under
            // StartsWithOrEqual. The query is deferred and runs at ToList.
            propertyNames = propertyNames.Where(propertyName => !properties.Any(property => _pathUtility.StartsWithOrEqual(property.Name, propertyName)));

            var unknownPropertyNames = propertyNames.ToList();

            if (!unknownPropertyNames.Any())
                return;

            // Only the first unknown name is reported, because HandleUnknownProperty throws.
            HandleUnknownProperty(unknownPropertyNames.First());
        }

        private IEnumerable<ExchangePropertyDefinition>
            SelectProperties(IEnumerable<ExchangePropertyDefinition> properties, IEnumerable<string> propertyNames)
        {
            // A null or empty request returns all available properties.
            if (propertyNames == null)
                return properties;

            var propertyNamesList = propertyNames.ToList();
            if (!propertyNamesList.Any())
                return properties;

            // ID is always added, so a request for "Subject" returns the definitions matching
            // either "Subject" or "ID".
            if (!propertyNamesList.Contains("ID", StringComparer.InvariantCultureIgnoreCase))
                propertyNamesList.Add("ID");

            // Deferred filter: a definition is kept if any requested name fits it under
            // StartsWithOrEqual.
            return properties.Where(
                property => propertyNamesList.Any(propertyName => _pathUtility.StartsWithOrEqual(property.Name, propertyName)));
        }

        public ExchangePropertyDefinition this[string propertyName]
        {
            // Resolved through the cache, so a first lookup runs FindProperty and throws for an
            // unknown name.
            get { return _propertyCache.Get(propertyName); }
        }
    }
}
