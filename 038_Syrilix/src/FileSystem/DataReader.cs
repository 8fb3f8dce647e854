/*
 * Exposes the elements of a FileSystemElementRetriever as rows of a data reader, one element per
 * Read. Values come from ColumnDefinitions built with the same settings as the adapter's schema,
 * so positions match the table's columns; GetError hands the adapter any access error of the
 * current element.
 */
using System;
using System.Collections.Generic;
using Syrilix.Data.ProviderBase;

namespace Syrilix.FileSystem
{
    class DataReader : BaseDataReader
    {
        private readonly ColumnDefinitions _columnDefinitions;
        private readonly IEnumerator<IFileSystemElement> _enumerator;
        private readonly FileSystemElementRetriever _fileSystemElementRetriever;

        internal DataReader(FileSystemElementRetriever fileSystemElementRetriever, FieldNames fieldNames, string rootPath, bool includeExtendedAttributes, bool includeOwner)
        {
            _fileSystemElementRetriever = fileSystemElementRetriever;
            // The enumerator is taken once here, so the reader is forward-only; value accessors
            // use its Current element and need a prior Read that returned true.
            _enumerator = fileSystemElementRetriever.GetEnumerator();
            _columnDefinitions = new ColumnDefinitions(rootPath, fieldNames, includeExtendedAttributes, includeOwner);
        }

        public override int ItemCount
        {
            // ItemCount and HasRows ask the retriever for its full Count, independent of how far
            // Read has advanced.
            get { return _fileSystemElementRetriever.Count; }
        }

        public override int FieldCount
        {
            get { return _columnDefinitions.ColumnCount; }
        }

        public override bool HasRows
        {
            get { return _fileSystemElementRetriever.Count > 0; }
        }

        public override Type GetFieldType(int ordinal)
        {
            return _columnDefinitions.GetColumnType(ordinal);
        }

        public override string GetName(int ordinal)
        {
            return _columnDefinitions.GetColumnName(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            return _columnDefinitions.GetColumnDataByIndex(_enumerator.Current, ordinal);
        }

        public override int GetValues(object[] values)
        {
            return _columnDefinitions.FillDataRow(values, _enumerator.Current);
        }

        public override bool Read()
        {
            return _enumerator.MoveNext();
        }

        public override object this[string name]
        {
            get { return _columnDefinitions.GetColumnDataByName(_enumerator.Current, name); }
        }

        public Exception GetError()
        {
            return _enumerator.Current.AccessError;
        }
    }
}
