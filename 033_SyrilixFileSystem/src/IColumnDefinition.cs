/*
 * Describes a column by name and type, and reads its value from an element.
 */
using System;

namespace Syrilix.FileSystem
{
    public interface IColumnDefinition
    {
        string Name { get; }
        Type DataType { get; }
        bool IsReadOnly { get; }
        object GetValue(IElement element);
        bool ExcludeFromAutoMapping { get; }
    }
}
