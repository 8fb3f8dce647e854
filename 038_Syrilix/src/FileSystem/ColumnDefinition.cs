/*
 * Describes one result column: its name, a CLR type taken from T, read-only and auto-mapping
 * flags, and a delegate that pulls the value from a file system element.
 */
namespace Syrilix.FileSystem
{
    using System;

    using Syrilix.Common.Interfaces;

    internal class ColumnDefinition<T> : IColumnDefinition
    {
        private readonly Func<IFileSystemElement, T> _valueExtraction;

        public ColumnDefinition(string name, Func<IFileSystemElement, T> valueExtraction, bool isReadOnly = false, bool excludeFromAutoMapping = false)
        {
            this.IsReadOnly             = isReadOnly;
            this.Name                   = name;
            this._valueExtraction       = valueExtraction;
            this.ExcludeFromAutoMapping = excludeFromAutoMapping;
        }

        public bool ExcludeFromAutoMapping { get; private set; }

        public string Name { get; private set; }

        public Type DataType => typeof(T);

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Runs the extraction delegate and boxes its result, so value types such as long or bool
        /// arrive as object.
        /// </summary>
        public object GetValue(IFileSystemElement element)
        {
            return this._valueExtraction(element);
        }
    }
}
