/*
 * Abstracts one named property whose value can be read on an instance and, unless read-only,
 * written.
 */
using System;

namespace Syrilix.Reflection
{
    public interface IProperty
    {
        object GetValue(object instance);
        void SetValue(object instance, object value);

        string Name { get; }
        Type DataType { get; }
        bool ReadOnly { get; }
    }
}
