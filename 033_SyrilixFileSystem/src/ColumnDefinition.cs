/*
 * Describes one table column for an element: a name, a data type taken from the type argument,
 * read-only and auto-mapping flags, and a delegate that computes the cell value from an element.
 */
using System;

namespace Syrilix.FileSystem
{
    public class ColumnDefinition<T> : IColumnDefinition
    {
        private readonly Func<IElement, object> _valueExtraction;

        public ColumnDefinition(string name, Func<IElement, object> valueExtraction, bool isReadOnly = false, bool excludeFromAutoMapping = false)
        {
            IsReadOnly = isReadOnly;
            Name = name;
            _valueExtraction = valueExtraction;
            ExcludeFromAutoMapping = excludeFromAutoMapping;
        }

        public bool ExcludeFromAutoMapping { get; }

        public string Name { get; }

        public Type DataType => typeof(T);

        public bool IsReadOnly { get; }

        public object GetValue(IElement element)
        {
            return _valueExtraction(element);
        }
    }
}
