/*
 * Wraps a System.Type and answers questions about it: its public instance and static properties
 * and fields, constructors, methods by name, enum values, value-type and enum flags, and whether
 * an object is an instance of it. The private Retrieve methods query the wrapped Type with one of
 * two binding-flag sets and turn each reflection result into a Fast wrapper. The public members do
 * not call reflection themselves; they return what the cache fields hold. Constructor lookup by
 * parameter names goes through HasParameters and HasParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
	public partial class FastType
	{
		private const int MAX_INSTANCE_ITEMS = 100;
		/// <summary>
		/// Public instance members, including ones inherited from base types; IgnoreCase makes the
		/// name lookups case-insensitive, so "tostring" finds ToString.
		/// </summary>
		private const BindingFlags PUBLIC_MEMBERS = BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy;
		/// <summary>
		/// Same as PUBLIC_MEMBERS but for public static members; FlattenHierarchy also brings in
		/// public static members declared on base classes.
		/// </summary>
		private const BindingFlags STATIC_MEMBERS = BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy;
		/// <summary>
		/// Keyed by the tested object itself, so each distinct instance gets its own cached answer.
		/// </summary>
		private readonly Cache<object, bool> _instanceOfTypeCache;
		private readonly SingleItemCache<object> _defaultValue;
		private readonly SingleItemCache<bool> _isValueType;
		private readonly SingleItemCache<bool> _isEnum;
		private readonly SingleItemCache<IEnumerable<FastPropertyInfo>> _properties;
		private readonly SingleItemCache<IEnumerable<FastPropertyInfo>> _staticProperties;
		private readonly SingleItemCache<IEnumerable<FastFieldInfo>> _fields;
		private readonly SingleItemCache<IEnumerable<FastConstructorInfo>> _constructors;
		private readonly SingleItemCache<IEnumerable<StaticFastFieldInfo>> _staticFields;
		private readonly SingleItemCache<Func<object>> _parameterlessConstructors;
		private readonly SingleItemCache<IEnumerable<object>> _enumValues;

		private readonly Cache<string, FastPropertyInfo> _propertiesByName;
		private readonly Cache<string, FastMethodInfo> _methodsByName;

		private readonly string _name;

		private FastMethodInfo RetrieveMethod(string methodName)
		{
			// Type.GetMethod throws AmbiguousMatchException for an overloaded name instead of
			// returning null, so the null check only covers names that do not exist.
			var method = WrappedType.GetMethod(methodName, PUBLIC_MEMBERS);

			if (method == null) {
				throw ErrorHandling.CreateException("The method '{0}' could not be found for type '{1}'!", methodName, WrappedType.FullName);
			}

			return FastReflection.Reflect(method);
		}

		private FastPropertyInfo RetrieveProperty(string propertyName)
		{
			var property = WrappedType.GetProperty(propertyName, PUBLIC_MEMBERS);

			if (property == null) {
				throw ErrorHandling.CreateException("The property '{0}' could not be found for type '{1}'!", propertyName, WrappedType.FullName);
			}

			return FastReflection.Reflect(property);
		}

		private IEnumerable<FastMethodInfo> RetrieveMethods()
		{
			MethodInfo[] methodCandidates = WrappedType.GetMethods(PUBLIC_MEMBERS);
			IEnumerable<FastMethodInfo> methods = methodCandidates.Select(FastReflection.Reflect);

			return methods;
		}

		private IEnumerable<FastConstructorInfo> RetrieveConstructors()
		{
			ConstructorInfo[] constructorCandidates = WrappedType.GetConstructors(PUBLIC_MEMBERS);
			IEnumerable<FastConstructorInfo> constructors = constructorCandidates.Select(FastReflection.Reflect);

			// ToArray builds the wrappers once, so every later enumeration of the returned
			// sequence sees the same objects.
			return constructors.ToArray();
		}

		private Func<object> RetrieveParameterlessConstructor()
		{
			// An empty Type array selects only a public instance constructor with no arguments;
			// GetConstructor returns null when the type declares none.
			ConstructorInfo constructor = WrappedType.GetConstructor(new Type[0]);
			var parameterlessConstructor = ExpressionCompiler.MakeParameterlessConstructorCall(constructor);

			return parameterlessConstructor;
		}

		public IEnumerable<FastPropertyInfo> Properties => _properties.Get();

		public IEnumerable<FastFieldInfo> Fields => _fields.Get();

		public IEnumerable<FastConstructorInfo> Constructors => _constructors.Get();

		public IEnumerable<FastPropertyInfo> StaticProperties => _staticProperties.Get();

		public bool IsValueType => _isValueType.Get();

		public object DefaultValue => _defaultValue.Get();

		public bool IsEnum => _isEnum.Get();

		public IEnumerable<StaticFastFieldInfo> StaticFields => _staticFields.Get();

		internal Type WrappedType { get; private set; }

		private IEnumerable<FastPropertyInfo> RetrieveProperties()
		{
			PropertyInfo[] propertyCandidates = WrappedType.GetProperties(PUBLIC_MEMBERS);
			IEnumerable<FastPropertyInfo> properties = propertyCandidates.Select(FastReflection.Reflect);

			return properties.ToArray();
		}

		private IEnumerable<object> RetrieveEnumValues()
		{
			// Enum.GetValues throws ArgumentException when WrappedType is not an enum, so callers
			// should check IsEnum first. The values come back boxed.
			var untypedValues = Enum.GetValues(WrappedType);
			var values = untypedValues.Cast<object>();

			return values;
		}
		private IEnumerable<FastPropertyInfo> RetrieveStaticProperties()
		{
			PropertyInfo[] propertyCandidates = WrappedType.GetProperties(STATIC_MEMBERS);
			IEnumerable<FastPropertyInfo> properties = propertyCandidates.Select(FastReflection.Reflect);

			return properties.ToArray();
		}

		private IEnumerable<FastFieldInfo> RetrieveFields()
		{
			FieldInfo[] fieldCandidates = WrappedType.GetFields(PUBLIC_MEMBERS);
			IEnumerable<FastFieldInfo> fields = fieldCandidates.Select(FastReflection.Reflect);

			return fields.ToArray();
		}

		private IEnumerable<StaticFastFieldInfo> RetrieveStaticFields()
		{
			FieldInfo[] fieldCandidates = WrappedType.GetFields(STATIC_MEMBERS);
			// Static fields are wrapped directly in StaticFastFieldInfo rather than passed through
			// FastReflection.Reflect.
			IEnumerable<StaticFastFieldInfo> fields = fieldCandidates.Select(x => new StaticFastFieldInfo(x));

			return fields.ToArray();
		}

		public IEnumerable<object> GetEnumValues()
		{
			return _enumValues.Get();
		}

		public FastPropertyInfo GetProperty(string propertyName)
		{
			return _propertiesByName.Get(propertyName);
		}

		public bool IsInstanceOfType(object instance)
		{
			bool isInstance = _instanceOfTypeCache.Get(instance);

			return isInstance;
		}

		public override string ToString()
		{
			return _name;
		}

		public object Create()
		{
			Func<object> ctor = _parameterlessConstructors.Get();
			// Invokes the delegate on each call, so every call returns a new instance.
			var instance = ctor();

			return instance;
		}

		public FastMethodInfo GetMethod(string methodName)
		{
			return _methodsByName.Get(methodName);
		}

		public FastConstructorInfo FindConstructor(IEnumerable<string> parameterNames)
		{
			// Takes the first constructor whose parameter names match the given names, in any
			// order and ignoring case. For example, ["id", "Name"] matches (string name, int id)
			// but not (int id) or (int id, string name, bool flag).
			FastConstructorInfo constructor = Constructors.FirstOrDefault(x => HasParameters(x, parameterNames));

			if (constructor is null) {
				throw ErrorHandling.CreateException("No constructor with arguments {0} could be found for type '{1}'", parameterNames.ToHumanReadable(), _name);
			}

			return constructor;
		}

		private static bool HasParameters(FastConstructorInfo constructor, IEnumerable<string> parameterNames)
		{
			// The count check rejects constructors with extra or missing parameters before any
			// name is compared. Names are not checked for uniqueness: ["id", "id"] passes against
			// (int id, string name) because "id" is found both times.
			var hasWrongCount = constructor.Parameters.Count() != parameterNames.Count();

			if (hasWrongCount)
				return false;

			bool allParametersAreFound = parameterNames.All(x => HasParameter(constructor, x));

			return allParametersAreFound;
		}

		private static bool HasParameter(FastConstructorInfo constructor, string parameterName)
		{
			// Uses invariant-culture, case-insensitive equality, so "ID" matches a parameter named
			// id.
			bool hasParameter = constructor.Parameters.Any(x => x.Name.Equals(parameterName, StringComparison.InvariantCultureIgnoreCase));

			return hasParameter;
		}

		private bool RetrieveIsValueType() => WrappedType.IsValueType;

		private bool RetrieveIsEnum() => WrappedType.IsEnum;
	}
}
