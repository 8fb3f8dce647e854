using System;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    /// <summary>
    /// Provides additional functionality for <see cref="FieldInfo"/>
    /// </summary>
    internal class FastFieldInfo
    {
        private readonly FieldInfo _fieldInfo;
        private readonly SingleItemCache<Func<object, object>> _getter;

        /// <summary>
        /// Initializes a new instance of the <see cref="FastFieldInfo"/> class.
        /// </summary>
        /// <param name="fieldInfo">The field info.</param>
        public FastFieldInfo(FieldInfo fieldInfo)
        {
            _fieldInfo = fieldInfo;
            // The getter delegate is compiled on first use and then reused, which avoids
            // reflection on every read.
            _getter = new SingleItemCache<Func<object, object>>(() => ExpressionCompiler.MakeFieldGetterDelegate(fieldInfo), int.MaxValue);
        }

        /// <summary>
        /// Gets the value of the field from the <see cref="FieldInfo" />
        /// </summary>
        /// <param name="instance">The instance.</param>
        public object GetValue(object instance)
        {
            // The delegate is built by the first call, so that call costs more than later ones.
            return _getter.Get().Invoke(instance);
        }

        /// <summary>
        /// Returns only the field name, for use in messages.
        /// </summary>
        public override string ToString()
        {
            return _fieldInfo.Name;
        }
    }

}
