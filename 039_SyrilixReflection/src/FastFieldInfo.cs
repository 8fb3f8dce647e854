/*
 * Reads an instance field through a delegate compiled by
 * ExpressionCompiler.MakeFieldGetterDelegate; the compiling factory is handed to a SingleItemCache
 * and read through Get when GetValue runs.
 */
using System;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    public class FastFieldInfo
    {
        private readonly FieldInfo _fieldInfo;
        private readonly SingleItemCache<Func<object, object>> _getter;

        public FastFieldInfo(FieldInfo fieldInfo)
        {
            _fieldInfo = fieldInfo;
            _getter = new SingleItemCache<Func<object, object>>(() => ExpressionCompiler.MakeFieldGetterDelegate(fieldInfo));
        }

        /// <summary>
        /// An instance of the wrong type throws InvalidCastException from the delegate's cast to
        /// the declaring type.
        /// </summary>
        public object GetValue(object instance)
        {
            var getter = _getter.Get();
            return getter(instance);
        }

        public override string ToString()
        {
            return _fieldInfo.Name;
        }
    }
}
