/*
 * Builds a FastType around one Type. The wrapped type and a display name are set directly, and
 * every other member is a cache that answers one reflection question about that type, such as its
 * default value, properties, constructors or enum values.
 */
using System;
using System.Collections.Generic;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    /// <summary>
    /// The constructor of FastType: every cache computes its value on first use from the wrapped
    /// type.
    /// </summary>
    public partial class FastType
    {
        internal FastType(Type type)
        {
            WrappedType = type;
            // FullName is null for generic type parameters, so the plain Name is used then.
            _name = type.FullName ?? type.Name;
            _instanceOfTypeCache = new Cache<object, bool>(x => WrappedType.IsInstanceOfType(x), TimeSpan.MaxValue, MAX_INSTANCE_ITEMS);
            // A value type's default is a new zeroed instance, such as 0 for int; any reference
            // type's default is null.
            _defaultValue = new SingleItemCache<object>(() => WrappedType.IsValueType ? Activator.CreateInstance(WrappedType) : null);
            _isValueType = new SingleItemCache<bool>(RetrieveIsValueType);
            _isEnum = new SingleItemCache<bool>(RetrieveIsEnum);
            _properties = new SingleItemCache<IEnumerable<FastPropertyInfo>>(RetrieveProperties);
            _staticProperties = new SingleItemCache<IEnumerable<FastPropertyInfo>>(RetrieveStaticProperties);
            _fields = new SingleItemCache<IEnumerable<FastFieldInfo>>(RetrieveFields);
            _constructors = new SingleItemCache<IEnumerable<FastConstructorInfo>>(RetrieveConstructors);
            _staticFields = new SingleItemCache<IEnumerable<StaticFastFieldInfo>>(RetrieveStaticFields);
            _parameterlessConstructors = new SingleItemCache<Func<object>>(RetrieveParameterlessConstructor);
            _enumValues = new SingleItemCache<IEnumerable<object>>(RetrieveEnumValues);
            // Properties and methods are cached per looked-up name.
            _propertiesByName = new Cache<string, FastPropertyInfo>(RetrieveProperty);
            _methodsByName = new Cache<string, FastMethodInfo>(RetrieveMethod);
        }
    }
}
