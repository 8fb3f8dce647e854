using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data;
using Syrilix.Data.ProviderBase;
using Syrilix.Rss.RSS;

namespace Syrilix.Rss
{
    /// <summary>
    /// Implements the interface <see cref="IDataReader" /> for this sepcific provider
    /// </summary>
    internal class DataReader : BaseDataReader, IEnumerable<Object>
    {
        #region Fields

        /// <summary>
        /// Holds the same list instance the connection loaded. Rows are addressed by the base
        /// class's CurrentPosition.
        /// </summary>
        private readonly IList<RssItem> _list;
        private DataTable _schemaTable;
        
        private readonly DataConnection _connection;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DataReader"/> class.
        /// </summary>
        public DataReader(IList<RssItem> list, DataConnection connection)
        {
            _list = list;
            _connection = connection;
            // The schema is built here so FieldCount works at once. GetSchemaDataTable throws
            // unless the connection is open, so a reader can only be created on an open
            // connection.
            GetSchemaTable();
        }
        #endregion
        
        #region Properties
        /// <summary>
        /// Gets the item count.
        /// </summary>
        /// <value>The item count.</value>
        public override int ItemCount
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has rows.
        /// </summary>
        /// <value><c>true</c> if this instance has rows; otherwise, <c>false</c>.</value>
        public override bool HasRows
        {
            get { return _list.Count > 0; }
        }

        /// <summary>
        /// Gets the list.
        /// </summary>
        /// <value>The list.</value>
        public IList<RssItem> List
        {
            get { return _list; }
        }

        /// <summary>
        /// Gets the number of columns in the current row.
        /// </summary>
        /// <value>The field count.</value>
        /// <returns>
        /// The number of columns described by the schema table.
        /// </returns>
        public override int FieldCount
        {
            // Counts schema columns, which come from the first loaded item, not from the current
            // row's own fields.
            get { return _schemaTable.Rows.Count; }
        }

        /// <summary>
        /// Returns a <see cref="T:System.Data.DataTable" /> that describes the column metadata of the <see cref="T:System.Data.IDataReader" />.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Data.DataTable" /> that describes the column metadata.
        /// </returns>
        /// <exception cref="T:System.InvalidOperationException">
        /// The <see cref="T:System.Data.IDataReader" /> is closed.
        /// </exception>
        public sealed override DataTable GetSchemaTable()
        {
            if (_schemaTable == null)
            {
                // DataTableReader turns the empty column table into the standard ADO.NET schema
                // rows, which carry ColumnName, ColumnOrdinal and DataType.
                var tableReader = new DataTableReader(_connection.GetSchemaDataTable());
                _schemaTable = tableReader.GetSchemaTable();
            }
            return _schemaTable;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the name of the data type.
        /// </summary>
        /// <param name="ordinal">The ordinal.</param>
        /// <returns></returns>
        public override string GetDataTypeName(int ordinal)
        {
            return GetFieldType(ordinal).Name;
        }

        /// <summary>
        /// Returns an <see cref="T:System.Collections.IEnumerator" /> that can be used to iterate through the rows in the data reader.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator" /> that can be used to iterate through the rows in the data reader.
        /// </returns>
        public override IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Gets the Type of the value located at the given ordinal position.
        /// </summary>
        /// <param name="ordinal">The ordinal.</param>
        /// <returns></returns>
        public override Type GetFieldType(int ordinal)
        {
            
            // An ordinal not present in the schema yields null.
            return GetSchemaTable().AsEnumerable()
                .Where(row => row.Field<int>("ColumnOrdinal") == ordinal)
                .Select(row => row.Field<Type>("DataType"))
                .FirstOrDefault();
        }

        /// <summary>
        /// Gets the name of the field at the given ordinal position.
        /// </summary>
        /// <param name="ordinal">The ordinal.</param>
        /// <returns></returns>
        public override string GetName(int ordinal)
        {
            return GetSchemaTable().AsEnumerable()
                .Where(row => row.Field<int>("ColumnOrdinal") == ordinal)
                .Select(row => row.Field<string>("ColumnName"))
                .FirstOrDefault();
        }

        /// <summary>
        /// Returns the field ordinal for the given name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>
        /// The column index corresponding with the name.
        /// </returns>
        public override int GetOrdinal(string name)
        {
            // A name not present in the schema throws IndexOutOfRangeException.
            var ordinal = GetSchemaTable().AsEnumerable()
                .Where(row => row.Field<string>("ColumnName") == name)
                .Select(row => (int?)row.Field<int>("ColumnOrdinal"))
                .FirstOrDefault();
            if (ordinal == null)
                throw new IndexOutOfRangeException(name);
            return ordinal.Value;
        }

        /// <summary>
        /// Gets the value of the field at the specified ordinal.
        /// </summary>
        /// <param name="ordinal">The ordinal.</param>
        /// <returns></returns>
        public override object GetValue(int ordinal)
        {
            // The ordinal is resolved through the parser's shared column index. A known column
            // this item lacks returns an empty string, and an ordinal never indexed throws
            // KeyNotFoundException.
            return _list[CurrentPosition][ordinal];
        }

        /// <summary>
        /// Gets the entire record values into the given array.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>
        /// The number of values in the array.
        /// </returns>
        public override int GetValues(object[] values)
        {
            ErrorHandling.CheckForNull("values", values);
            var item = _list[this.CurrentPosition];
            for (int index = 0; index < values.Length; index++)
            {
                // The item's FieldCount counts only its own fields, so slots beyond it are filled
                // with DBNull.
                if (index >= item.FieldCount)
                {
                    values[index] = DBNull.Value;
                }
                else
                {
                    var value = item[index];
                    if (value == DBNull.Value)
                    {
                        values[index] = value;
                    }
                    else
                        values[index] = value;
                }
            }
            // Returns the array length even when fewer fields were copied from the item.
            return values.Length;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="IEnumerator{Object}" /> that can be used to iterate through the collection.
        /// </returns>
        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            // Yields the RssItem objects themselves, not IDataRecord instances.
            return _list.GetEnumerator();
        }

        #endregion

        #region Indexer

        /// <summary>
        /// Gets the value with the specified name.
        /// </summary>
        /// <value></value>
        public override object this[string name]
        {
            get
            {
                // A column known to the parser but missing on this item returns an empty string. A
                // name never indexed throws KeyNotFoundException.
                return _list[CurrentPosition][name];
            }
        }

        #endregion
    }
}
