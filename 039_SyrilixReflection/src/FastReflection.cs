/*
 * Maps reflection objects to their Fast* wrappers through static Cache instances keyed by the
 * PropertyInfo, FieldInfo, MethodInfo, ConstructorInfo or Type, so repeated requests for the same
 * member go through the same cache. The name-based helpers first resolve the instance's runtime
 * type and then use these caches. Calling a method by name uses a separate cache keyed by instance
 * type, method name and argument type, whose factory is ExpressionCompiler.MakeFunctionCall.
 */
using System;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    public static class FastReflection
    {
        private static readonly Cache<PropertyInfo, FastPropertyInfo> _propertyInfos = new Cache<PropertyInfo, FastPropertyInfo>(x => new FastPropertyInfo(x));
        private static readonly Cache<Type, FastType> _types = new Cache<Type, FastType>(x => new FastType(x));
        private static readonly Cache<ConstructorInfo, FastConstructorInfo> _constructors = new Cache<ConstructorInfo, FastConstructorInfo>(x => new FastConstructorInfo(x));
        private static readonly Cache<MethodInfo, FastMethodInfo> _methodsInfos = new Cache<MethodInfo, FastMethodInfo>(x => new FastMethodInfo(x));
        private static readonly Cache<FieldInfo, FastFieldInfo> _fieldInfos = new Cache<FieldInfo, FastFieldInfo>(x => new FastFieldInfo(x));
        private static readonly Cache<Type, string, Type, Func<object, object, object>> _functionCalls = new Cache<Type, string, Type, Func<object, object, object>>(ExpressionCompiler.MakeFunctionCall);

        public static FastType Reflect<T>()
        {
            var type = typeof (T);
            var result = _types.Get(type);
            return result;
        }

        public static FastPropertyInfo Reflect(PropertyInfo property)
        {
            return _propertyInfos.Get(property);
        }

        public static FastFieldInfo Reflect(FieldInfo field)
        {
            return _fieldInfos.Get(field);
        }

        public static FastMethodInfo Reflect(MethodInfo method)
        {
            return _methodsInfos.Get(method);
        }

        /// <summary>
        /// Extension method on FastType that returns the System.Type it wraps.
        /// </summary>
        public static Type Unwrap(this FastType type)
        {
            return type.WrappedType;
        }

        /// <summary>
        /// Uses the runtime type rather than a declared type, so a property declared only on a
        /// derived class is found; a null instance throws NullReferenceException from GetType.
        /// </summary>
        public static object GetPropertyValue(object instance, string propertyName)
        {
			var type = Reflect(instance.GetType());
            var property = type.GetProperty(propertyName);
            var value = property.GetValue(instance);
            return value;
        }

        public static FastType Reflect(Type type)
        {
            return _types.Get(type);
        }

        public static FastConstructorInfo Reflect(ConstructorInfo constructor)
        {
        	return _constructors.Get(constructor);
        }

        /// <summary>
        /// The cache key uses the runtime types of both instance and parameter, so a null parameter
        /// throws NullReferenceException. The final cast unboxes exactly: a method returning int
        /// called with T as long throws InvalidCastException.
        /// </summary>
        public static T CallFunction<T>(object instance, string methodName, object parameter)
        {
            var call = _functionCalls.Get(instance.GetType(), methodName, parameter.GetType());
            var result = call(instance, parameter);
            return (T)result;
        }

        public static void SetPropertyValue(object instance, string propertyName, object value)
        {
			var type = Reflect(instance.GetType());
            var property = type.GetProperty(propertyName);
            property.SetValue(instance, value);
        }

        /// <summary>
        /// The return type must equal T exactly, so a method returning string checked with T as
        /// object gives false. Unlike CallFunction, the method is looked up on every call, without
        /// a cache.
        /// </summary>
        public static bool HasMethod<T>(object instance, string functionName, Type argumentType)
        {
            var methodToCall = ExpressionCompiler.GetMethod(instance.GetType(), functionName, argumentType);
            return methodToCall != null && methodToCall.ReturnType == typeof(T);
        }
    }
}
