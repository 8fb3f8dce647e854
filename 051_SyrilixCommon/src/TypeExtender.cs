/*
 * Returns the default value of a runtime Type by calling GetDefault<T> through reflection, and
 * caches the result per Type. Value types give a boxed zero value and reference types give null.
 */
using System;
using System.Reflection;

namespace Syrilix.Common
{
    public static class TypeExtender
    {
        private static readonly Cache<Type, object> _defaultValueCache = new Cache<Type, object>(x => RetrieveDefaultValue(x), Int32.MaxValue);

        public static object GetDefaultValue(this Type type)
        {
            return _defaultValueCache.Get(type);
        }

        private static T GetDefault<T>()
        {
            return default(T);
        }

        private static object RetrieveDefaultValue(Type type)
        {
            // Looks up the private static GetDefault by name and closes it over the given type.
            // MakeGenericMethod throws ArgumentException for types that cannot be generic
            // arguments, such as void.
            var methodInfo = typeof(TypeExtender).GetMethod("GetDefault", BindingFlags.Static | BindingFlags.NonPublic);
            var genericMethodInfo = methodInfo.MakeGenericMethod(type);
            var genericMethodInfoResult = genericMethodInfo.Invoke(null, null);

            return genericMethodInfoResult;
        }
    }
}
