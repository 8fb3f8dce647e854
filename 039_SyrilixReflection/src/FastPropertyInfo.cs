/*
 * Wraps a PropertyInfo and hands the work of building getters, setters and metadata to factories
 * passed to SingleItemCache, read back through Get(). Plain reads and writes call delegates made
 * by ExpressionCompiler. Indexed reads go through GetValueInternal, which checks the instance
 * against the declaring type and then picks the plain or indexed getter. IsIndexAvailable and the
 * indexed GetValue share that path but handle failures differently: the first turns a missing
 * index into false, the second wraps errors with the property and type names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    public class FastPropertyInfo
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

        /// <summary>
        /// Only the name is read here; every other member captures propertyInfo in a factory lambda
        /// and calls nothing on it yet.
        /// </summary>
        public FastPropertyInfo(PropertyInfo propertyInfo)
        {
            _name = propertyInfo.Name;
            _setter = new SingleItemCache<Action<object, object>>(() => ExpressionCompiler.MakeSetterDelegate(propertyInfo));
            _getter = new SingleItemCache<Func<object, object>>(() => ExpressionCompiler.MakeGetterDelegate(propertyInfo));
            _indexedGetter = new SingleItemCache<Func<object, object, object>>(() => ExpressionCompiler.MakeIndexedGetterDelegate(propertyInfo));
            _indexedSetter = new SingleItemCache<Action<object, object, object>>(() => ExpressionCompiler.MakeIndexedSetterDelegate(propertyInfo));
            _propertyType = new SingleItemCache<FastType>(() => FastReflection.Reflect(propertyInfo.PropertyType));
            // GetSetMethod() with no arguments returns only a public set accessor, so a property
            // with a private setter reports false.
            _canWrite = new SingleItemCache<bool>(() => propertyInfo.GetSetMethod() != null);
            _declaringType = new SingleItemCache<FastType>(() => FastReflection.Reflect(propertyInfo.DeclaringType));
            _indexParameters = new SingleItemCache<IEnumerable<FastParameterInfo>>(() => RetrieveIndexParameters(propertyInfo));
        }

        public bool CanWrite
        {
            get { return _canWrite.Get(); }
        }

        public FastType PropertyType
        {
            get { return _propertyType.Get(); }
        }

        public IEnumerable<FastParameterInfo> IndexParameters
        {
            get { return _indexParameters.Get(); }
        }

        public string Name
        {
            get { return _name; }
        }

        public FastType DeclaringType
        {
            get { return _declaringType.Get(); }
        }

        private static IEnumerable<FastParameterInfo> RetrieveIndexParameters(PropertyInfo propertyInfo)
        {
            var parameters = propertyInfo.GetIndexParameters();
            var result = parameters.Select(x => new FastParameterInfo(x));
            // ToArray runs the deferred Select once, so enumerating the result twice does not
            // create new FastParameterInfo objects each time.
            return result.ToArray();
        }

        /// <summary>
        /// Returns false only for a missing index, and any other failure is rethrown.
        /// </summary>
        public bool IsIndexAvailable(object instance, object index)
        {
            // The check performs a real read through the getter, so any work the getter does also
            // happens here.
            try
            {
                GetValueInternal(instance, index);
            }
            catch (Exception ex)
            {
                ex = UnwrapException(ex);
                // A KeyNotFoundException reaches this point only if something wrapped it.
                // GetValueInternal turns a bare KeyNotFoundException from the indexed getter into
                // UnknownPropertyException, and both cases count as a missing index.
                if (ex is System.Collections.Generic.KeyNotFoundException || ex is UnknownPropertyException)
                    return false;

                throw;
            }

            return true;
        }

        public object GetValue(object instance, object index)
        {
            try
            {
                return GetValueInternal(instance, index);
            }
            catch (Exception ex)
            {
                Exception actualEx = UnwrapException(ex);
                // UnknownPropertyException passes through unwrapped so callers can still tell a
                // missing index from other failures.
                if (actualEx is UnknownPropertyException)
                    throw actualEx;

                // The inner exception is the unwrapped one, but the message text comes from the
                // original ex, which may be the TargetInvocationException itself.
                throw ErrorHandling.CreateException(
                    actualEx,
                    "Could not read property '{0}' on type '{1}': {2}",
                    Name,
                    DeclaringType, 
                    ex.Message);
            }
        }

        private static Exception UnwrapException(Exception ex)
        {
            // Only one level of TargetInvocationException is removed, and only when it carries an
            // inner exception.
            if (ex is System.Reflection.TargetInvocationException)
            {
                var innerEx = ex.InnerException;
                if (innerEx != null)
                    ex = ex.InnerException;
            }

            return ex;
        }

        private object GetValueInternal(object instance, object index)
        {
            if (DeclaringType == null)
                throw ErrorHandling.CreateException<System.Reflection.TargetInvocationException>(
                    "The declaring type of property '{0}' was null!",
                    Name);

            // An instance that does not match the declaring type gives the type's default value
            // instead of an error.
            if (!DeclaringType.IsInstanceOfType(instance))
                return DeclaringType.DefaultValue;
            
            // A null index means an ordinary property read, so the indexed getter is never built
            // for that call.
            if (index == null)
                return GetValue(instance);

            try
            {
                return _indexedGetter.Get()(instance, index);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
                // The requested index is put into the message, so a lookup for "x" reports "The
                // index 'x' does not exist!".
                throw ErrorHandling.CreateException<UnknownPropertyException>("The index '{0}' does not exist!", index);
            }
        }

        public object GetValue(object instance)
        {
            var getter = _getter.Get();
            return getter(instance);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// No type check is made before calling the setter, so any exception from the delegate
        /// reaches the caller unchanged.
        /// </summary>
        public void SetValue(object instance, object value)
        {
            var setter = _setter.Get();
            setter(instance, value);
        }

        /// <summary>
        /// Unlike the indexed read, a missing index here is not turned into
        /// UnknownPropertyException.
        /// </summary>
        public void SetValue(object instance, object index, object value)
        {
            var setter = _indexedSetter.Get();
            setter(instance, index, value);
        }
    }
}
