/*
 * Builds and selects the property definitions for an EWS item type T. The full set is assembled
 * lazily on first use. Properties of T found by reflection are kept only when they match an entry
 * of the version-filtered schema, and are replaced by a substitute where the factory has one. The
 * virtual properties are appended after them. Callers fetch one definition by name through the
 * cache-backed indexer, or a list through GetProperties, which throws on unknown names and caps
 * the result at MAX_PROPERTY_COUNT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Syrilix.Common;
using Syrilix.Diagnostics;
using Syrilix.Reflection;
using Syrilix.Reflection.PropertyConverters;
using Microsoft.Exchange.WebServices.Data;

namespace Syrilix.Exchange
{
  /// <typeparam name="T">Service-object type (e.g. EmailMessage or ContactGroup)</typeparam>
  internal class PropertyManager<T> : IEnumerable<ExchangePropertyDefinition>
    where T : Item
  {
    /// <summary>
    /// Upper bound on what ApplyLimit returns; any extra definitions are dropped in enumeration
    /// order.
    /// </summary>
    private const int MAX_PROPERTY_COUNT = 99;

    private readonly Cache<string, ExchangePropertyDefinition> _propertyCache;
    private IEnumerable<ExchangePropertyDefinition> _properties;

    private readonly IEnumerable<PropertyDefinitionBase> _schema;
    private readonly IEnumerable<ExchangePropertyDefinition> _virtualProperties;
    private readonly ExchangeVersion _version;

    private bool _maxPropertyWarningLogged;

    public PropertyManager(IEnumerable<PropertyDefinitionBase> schema, IEnumerable<ExchangePropertyDefinition> virtualProperties, ExchangeVersion version)
    {
      // Where is deferred, so the filter reads _version when the schema is enumerated, after the
      // assignment below; only entries whose Version is at or below the manager's version survive.
      _schema = schema.Where(property => property.Version <= _version);
      _virtualProperties = virtualProperties;
      _version = version;
      // Name lookups from the indexer go through this cache, built with FindProperty as its
      // source.
      _propertyCache = new Cache<string, ExchangePropertyDefinition>(FindProperty, int.MaxValue);
    }

    #region indexer

    public ExchangePropertyDefinition this[string propertyName] => _propertyCache.Get(propertyName);

    #endregion

    /// <summary>
    /// Enumeration yields every available definition, without the cap or any name checks.
    /// </summary>
    public IEnumerator<ExchangePropertyDefinition> GetEnumerator() => AvailableProperties.GetEnumerator();

    public IEnumerable<ExchangePropertyDefinition> GetProperties(IEnumerable<string> propertyNames)
    {
      // The names are copied to an array because they are enumerated twice, once for validation
      // and once for selection.
      var names = propertyNames.ToArray();

      // Validation runs on the caller's names before SelectProperties may append ID, so ID itself
      // is never checked here.
      CheckPropertyNames(AvailableProperties.Cast<IExchangePropertyDefinition>(), names);

      return SelectProperties(AvailableProperties, names);
    }

    #region private

    #region properties-ctor

    private readonly PathUtility _pathUtility = PathUtility.Property;

    #endregion

    /// <summary>
    /// Built on first access by CreatePropertyDefinitions and reused for the manager's lifetime.
    /// </summary>
    private IEnumerable<ExchangePropertyDefinition> AvailableProperties => _properties ?? (_properties = CreatePropertyDefinitions());

    private ExchangePropertyDefinition FindProperty(string name)
    {
      // The comparison ignores case, and the first match wins if two definitions share a name. A
      // miss never returns null, since HandleUnknownProperty throws on both of its paths.
      var property = AvailableProperties.FirstOrDefault(x => x.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));

      if (property == null)
        HandleUnknownProperty(name);

      return property;
    }

    #region create property - definitions

    private IEnumerable<ExchangePropertyDefinition> CreatePropertyDefinitions()
    {
      var converters = new List<IPropertyConverter>
      {
        new IdPropertyConverter(),
        new StringListConverter()
      };

      var simpleTypes = new[] {
        typeof(string), // an enumarable of char is not a simple property, so we define the string type to be simple
        typeof(Recurrence),
        typeof(TimeZoneInfo)
      };

      IEnumerable<IProperty> properties = Reflect.GetPropertyHierarchy<T>(converters,
        simpleTypes,
        x => x.Service);

      // Virtual properties come after the reflected ones, so when nothing narrows the selection
      // and the cap applies, they are the first to be cut.
      return CreateReflectionProperties(properties).Concat(_virtualProperties);
    }

    private IEnumerable<ExchangePropertyDefinition> CreateReflectionProperties(IEnumerable<IProperty> properties)
    {
      var definitions = new List<ExchangePropertyDefinition>();
      var factory = new SubstitutionPropertyFactory(_version, typeof(T));

      foreach (var property in properties)
      {
        // An empty result skips the property before substitution is considered. This includes any
        // name that PropertyConfiguration reports as unsupported for this version, so substitutes
        // apply only to schema-backed properties.
        var schemaProperties = GetExchangeProperties(property.Name).ToArray();

        if (!schemaProperties.Any())
          continue;

        if (factory.HasSubstitute(property))
        {
          definitions.Add(factory.GetSubstitute(property));
          continue;
        }

        definitions.Add(new ReflectionExchangePropertyDefinition(property, schemaProperties,
          PropertyConfiguration.IsPublic(property.Name)));
      }

      return definitions;
    }

    private IEnumerable<PropertyDefinitionBase> GetExchangeProperties(string propertyName)
    {
      if (PropertyConfiguration.IsUnsupported(propertyName, _version))
        return Array.Empty<PropertyDefinitionBase>();

      return _schema.Where(property => NameIsMatch(property, propertyName));
    }

    private bool NameIsMatch(PropertyDefinitionBase property, string propertyName)
    {
      var propertyPath = property.ToString();

      // schema.Xml defines the uri of an indexed property without the brackets, like:
      // Attendees.Attendee.ExtendedProperties
      // Though, we receive the uri including the brackets, like:
      // Attendees.Attendee[2].ExtendedProperties

      if (property is IndexedPropertyDefinition indexedProperty)
      {
        propertyPath = indexedProperty.Index;
        // The index must appear as a whole dot-delimited segment anywhere in the incoming name,
        // not only at its start.
        return Regex.IsMatch(propertyName, $@"(\.|^){propertyPath}(\.|$)");
      }

      // Other paths must form a prefix that ends at a dot or at the end of the name. With path
      // Subject, the names Subject and Subject.Text match but SubjectLine does not.
      return Regex.IsMatch(propertyName, $"^{propertyPath}(\\.|$)");
    }

    #endregion

    #region check property names

    private void HandleUnknownProperty(string name)
    {
      // Names that are unsupported for this version get the dedicated message; any other name is
      // reported as unknown for type T.
      if (PropertyConfiguration.IsUnsupported(name, _version))
        throw ErrorHandling.CreateException(Syrilix_Exchange_Texts.UnsupportedPropertyErrorMessage, name);

      throw new InvalidOperationException(
        string.Format(Syrilix_Exchange_Texts.UnknownItemPropertyErrorMessage, name, typeof(T).Name));
    }

    private void CheckPropertyNames(IEnumerable<IExchangePropertyDefinition> properties, IEnumerable<string> propertyNames)
    {
      // A requested name counts as known when some definition passes
      // _pathUtility.StartsWithOrEqual against it; only the first unknown name is reported.
      propertyNames = propertyNames.Where(propertyName => !properties.Any(property => _pathUtility.StartsWithOrEqual(property.Name, propertyName)));
      var unknownPropertyNames = propertyNames.ToList();

      if (!unknownPropertyNames.Any())
        return;

      HandleUnknownProperty(unknownPropertyNames.First());
    }

    #endregion

    #region select properties

    private IEnumerable<ExchangePropertyDefinition> SelectProperties(
      IEnumerable<ExchangePropertyDefinition> properties, IEnumerable<string> propertyNames)
    {
      // A null or empty name list selects every definition, still capped by ApplyLimit.
      if (propertyNames == null)
        return ApplyLimit(properties);

      var propertyNamesList = propertyNames.ToList();

      if (!propertyNamesList.Any())
        return ApplyLimit(properties);

      // Make sure that EWS always returns the "ID" of each item. We need it
      // in order to be able to call "Save"

      if (!propertyNamesList.Contains("ID", StringComparer.InvariantCultureIgnoreCase))
        propertyNamesList.Add("ID");

      // If there are any specified properties, select only the matching ones...

      return ApplyLimit(properties.Where(x => IsMatch(propertyNamesList, x)));
    }

    private bool IsMatch(IEnumerable<string> propertyNamesList, IExchangePropertyDefinition property)
    {
      return propertyNamesList.Any(propertyName =>
        _pathUtility.StartsWithOrEqual(property.Name, propertyName));
    }

    private IEnumerable<ExchangePropertyDefinition> ApplyLimit(IEnumerable<ExchangePropertyDefinition> properties)
    {
      // The definitions are materialized once, so the count and Take below don't re-run a deferred
      // filter.
      properties = properties.ToArray();
      var propertyCount = properties.Count();

      // The warning is logged at most once per manager. For example, 150 matches log "150
      // properties have been requested" and return the first 99; later oversized selections return
      // 99 without logging.
      if (propertyCount > MAX_PROPERTY_COUNT && !_maxPropertyWarningLogged)
      {
        Logger.Write(LoggingLevel.Warning, $"Maximum amount of {MAX_PROPERTY_COUNT} properties exceeded! {propertyCount} properties have been requested. " +
          "Some properties will not be available. To prevent this from happening, please select only the properties that you need.");

        _maxPropertyWarningLogged = true;
      }

      return properties.Take(MAX_PROPERTY_COUNT).ToArray();
    }

    #endregion

    #region IEnumerable (Not generic)

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    #endregion

    #endregion
  }
}
