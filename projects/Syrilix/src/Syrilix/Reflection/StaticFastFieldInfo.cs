/*
 * Wraps one static field so that its current value can be read many times through a delegate that
 * is compiled only once; the wrapper names itself by the field.
 */
using System;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    /// <summary>
    /// Reads a static field through a compiled delegate, built on first use.
    /// </summary>
    public class StaticFastFieldInfo
    {
        private readonly FieldInfo _fieldInfo;
        private readonly SingleItemCache<Func<object>> _getter;

        public StaticFastFieldInfo(FieldInfo fieldInfo)
        {
            _fieldInfo = fieldInfo;
            _getter = new SingleItemCache<Func<object>>(() => ExpressionCompiler.MakeStaticFieldGetterDelegate(fieldInfo));
        }

        public object GetValue()
        {
            // Only the delegate is cached, not the value: each call invokes it again, so a changed
            // field value is seen on the next read.
            return _getter.Get().Invoke();
        }

        public override string ToString()
        {
            return _fieldInfo.Name;
        }
    }
}
