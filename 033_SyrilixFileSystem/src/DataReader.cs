/*
 * Exposes a FileSystem's elements as rows. It walks the file system's enumerator, created once at
 * construction, and reads each column from the current element through ColumnDefinitions. Values
 * can be read only after Read has returned true. ElementError carries the current element's own
 * error, if any, for the adapter to attach to the row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Syrilix.Data.ProviderBase;
using Syrilix.CloudConnector.Common;
using Syrilix.Diagnostics;

namespace Syrilix.FileSystem
{
    public class DataReader : BaseDataReader
    {
        private readonly ColumnDefinitions _columnDefinitions;
        private readonly IEnumerator<IElement> _enumerator;
        private readonly FileSystem _fileSystem;

        internal DataReader(FileSystem fileSystem, FieldNames fieldNames, bool includeExtendedAttributes, bool includeOwner)
        {
            _fileSystem = fileSystem;
            _enumerator = fileSystem.GetEnumerator();
            _columnDefinitions = new ColumnDefinitions(fileSystem, fieldNames, includeExtendedAttributes, includeOwner);
        }


        /// <summary>
        /// ItemCount and HasRows come from the file system's total count, not from how far the
        /// enumerator has moved.
        /// </summary>
        public override int ItemCount => _fileSystem.Count;

        public override int FieldCount => _columnDefinitions.ColumnCount;

        public override bool HasRows => _fileSystem.Count > 0;

        public override Type GetFieldType(int ordinal) => _columnDefinitions.GetColumnType(ordinal);

        public override string GetName(int ordinal) => _columnDefinitions.GetColumnName(ordinal);

        public override object GetValue(int ordinal) => _columnDefinitions.GetColumnDataByIndex(_enumerator.Current, ordinal);

        public override int GetValues(object[] values) => _columnDefinitions.FillDataRow(values, _enumerator.Current);

        public override bool Read() => _enumerator.MoveNext();

        public override object this[string name] => _columnDefinitions.GetColumnDataByName(_enumerator.Current, name);
        
        public Exception ElementError => _enumerator.Current?.Error;
    }
}
