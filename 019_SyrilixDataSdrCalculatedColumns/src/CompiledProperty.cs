/*
 * Pairs a compiled getter with an optional compiled setter to act as one property. A missing
 * setter makes the property read-only, and Set then does nothing. The property's type is the
 * getter's return type, so a getter is required.
 */
using System;
using System.Collections.Generic;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
    internal class CompiledProperty : IDisposable
    {
        private readonly CompiledMethod _getter;

        private readonly CompiledMethod _setter;

        /// <summary>
        /// The setter may be null; the getter is assumed non-null by Type and Get.
        /// </summary>
        public CompiledProperty(CompiledMethod getter, CompiledMethod setter)
        {
            _getter = getter;
            _setter = setter;
        }

        /// <summary>
        /// Disposing returns the domains that each compiled method holds to the pool.
        /// </summary>
        public void Dispose()
        {
            if (_getter != null)
                _getter.Dispose();
            if (_setter != null)
                _setter.Dispose();
        }

        public bool IsReadOnly => _setter == null;

        public Type Type => _getter.ReturnType;

        public void Set(IDictionary<string, object> arguments, object value)
        {
            if (IsReadOnly)
                return;
            // The new value reaches the setter script as an argument named "value". Add throws if
            // the dictionary already has that key, for example when a schema field is named
            // "value".
            arguments.Add("value", value);
            _setter.Invoke(arguments);
            // Removing the key keeps "value" from being copied into the record by
            // CalculatedColumn.SetValue.
            arguments.Remove("value");
        }

        public object Get(IDictionary<string, object> arguments)
        {
            return _getter.Invoke(arguments);
        }
    }
}
