/*
 * Wraps a PropertyInfo so that its getters, setters, type information and index parameters are
 * each held in a SingleItemCache and read through Get. The cached values are built from factories
 * over ExpressionCompiler, FastReflection or the PropertyInfo. Indexed and plain reads both go
 * through GetValueInternal, which picks the plain or indexed getter by whether an index is given.
 * GetValue and IsIndexAvailable both unwrap TargetInvocationException before deciding how to
 * report a failure. IsIndexAvailable turns a missing key into false, while GetValue rethrows it or
 * wraps other errors with the property and type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    internal class FastPropertyInfo
    {
        private readonly SingleItemCache<Action<object, object>> _setter;
        private readonly SingleItemCache<Func<object, object>> _getter;
        private readonly SingleItemCache<Func<object, object, object>> _indexedGetter;
        private readonly SingleItemCache<Action<object, object, object>> _indexedSetter;

        private readonly SingleItemCache<FastType> _propertyType;
        private readonly SingleItemCache<bool> _canWrite;
        private readonly SingleItemCache<FastType> _declaringType;
        private readonly SingleItemCache<IEnumerable<FastParameterInfo>> _indexParameters;
        private readonly string _name;

        public FastPropertyInfo(PropertyInfo propertyInfo)
        {
            _name = propertyInfo.Name;
            // Each factory captures propertyInfo, so all cached values describe the same property.
            _setter = new SingleItemCache<Action<object, object>>(() => ExpressionCompiler.MakeSetterDelegate(propertyInfo), int.MaxValue);
            _getter = new SingleItemCache<Func<object, object>>(() => ExpressionCompiler.MakeGetterDelegate(propertyInfo), int.MaxValue);
            _indexedGetter = new SingleItemCache<Func<object, object, object>>(() => ExpressionCompiler.MakeIndexedGetterDelegate(propertyInfo), int.MaxValue);
            _indexedSetter = new SingleItemCache<Action<object, object, object>>(() => ExpressionCompiler.MakeIndexedSetterDelegate(propertyInfo), int.MaxValue);

            _propertyType = new SingleItemCache<FastType>(() => FastReflection.Reflect(propertyInfo.PropertyType), int.MaxValue);
            // GetSetMethod with no argument finds only a public setter, so a private setter makes
            // CanWrite false.
            _canWrite = new SingleItemCache<bool>(() => propertyInfo.GetSetMethod() != null, int.MaxValue);
            _declaringType = new SingleItemCache<FastType>(() => FastReflection.Reflect(propertyInfo.DeclaringType), int.MaxValue);
            _indexParameters = new SingleItemCache<IEnumerable<FastParameterInfo>>(() => RetrieveIndexParameters(propertyInfo), int.MaxValue);
        }

        public bool CanWrite
        {
            get
            { return _canWrite.Get(); }
        }

        public FastType PropertyType
        {
            get
            { return _propertyType.Get(); }
        }

        public IEnumerable<FastParameterInfo> IndexParameters
        {
            get
            { return _indexParameters.Get(); }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public FastType DeclaringType
        {
            get
            {
                return _declaringType.Get();
            }
        }

        private static IEnumerable<FastParameterInfo> RetrieveIndexParameters(PropertyInfo propertyInfo)
        {
            return propertyInfo.GetIndexParameters()
                .Select(x => new FastParameterInfo(x))
                .ToArray();
        }

        /// <summary>
        /// Performs a full read and discards the value, so any side effects of the getter still
        /// happen.
        /// </summary>
        public bool IsIndexAvailable(object instance, object index)
        {
            try
            {
                GetValueInternal(instance, index);
            }
            catch (Exception ex)
            {
                var innerException = UnwrapException(ex);
                if (innerException is KeyNotFoundException || innerException is UnknownPropertyException)
                    return false;
                // Rethrows the original exception, still wrapped if it was a
                // TargetInvocationException.
                throw;
            }
            return true;
        }

        public Object GetValue(object instance, object index)
        {
            try
            {
                return GetValueInternal(instance, index);
            }
            catch (Exception ex)
            {
                var innerException = UnwrapException(ex);
                // The unwrapped exception is thrown so callers see UnknownPropertyException
                // directly rather than a wrapper.
                if (innerException is UnknownPropertyException)
                    throw innerException;
                // The message uses the outer exception's text, while the unwrapped one is attached
                // as the cause.
                throw ErrorHandling.CreateException(innerException, "Could not read property '{0}' on type '{1}': {2}", Name, DeclaringType, ex.Message);
            }
        }

        /// <summary>
        /// Strips only one level of TargetInvocationException.
        /// </summary>
        private static Exception UnwrapException(Exception ex)
        {
            if (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            return ex;
        }

        /// <summary>
        /// Gets the value of the property from the <see cref="PropertyInfo" />
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <param name="index">The index.</param>
        private object GetValueInternal(object instance, object index)
        {
            if (DeclaringType == null)
                throw ErrorHandling.CreateException<TargetInvocationException>("The declaring type of property '{0}' was null!", Name);
            // An instance of another type yields the declaring type's DefaultValue instead of
            // throwing.
            if (!DeclaringType.IsInstanceOfType(instance))
                return DeclaringType.DefaultValue;

            // A null index selects the plain getter, so an indexer cannot be read with a null
            // index.
            if (index == null)
                return GetValue(instance);

            try
            {
                return _indexedGetter.Get().Invoke(instance, index);
            }
            catch (KeyNotFoundException)
            {
                // A missing key thrown directly is turned into UnknownPropertyException here; one
                // wrapped in TargetInvocationException passes through and is unwrapped by the
                // callers.
                throw ErrorHandling.CreateException<UnknownPropertyException>("The index '{0}' does not exist!", index);
            }
        }

        /// <summary>
        /// Gets the value of the property from the <see cref="PropertyInfo" />
        /// </summary>
        /// <param name="instance">The instance.</param>
        public object GetValue(object instance)
        {
            // Unlike GetValueInternal, this overload does no declaring-type check.
            return _getter.Get().Invoke(instance);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Does not consult CanWrite before invoking the setter.
        /// </summary>
        public void SetValue(object instance, object value)
        {
            _setter.Get().Invoke(instance, value);
        }

        public void SetValue(object instance, object index, object value)
        {
            _indexedSetter.Get().Invoke(instance, index, value);
        }
    }
}
