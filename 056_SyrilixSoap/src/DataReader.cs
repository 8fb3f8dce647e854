/*
 * Exposes a DataTable row by row through the shared reader base, which supplies the current
 * position used to pick the row, and reports field names through the Aliaser. The table doubles as
 * the schema, so GetSchemaTable returns the same table the rows come from.
 */
using System;
using System.Data;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Soap
{
    public class DataReader : BaseDataReader
    {
        private readonly DataTable _table;

        public Aliaser Aliaser { get; private set; }

        public DataReader(DataTable table, Aliaser aliaser)
        {
            _table = table;
            Aliaser = aliaser;
        }

        public sealed override DataTable GetSchemaTable()
        {
            return _table;
        }

        public override int ItemCount
        {
            get { return _table.Rows.Count; }
        }

        public override int FieldCount
        {
            get { return _table.Columns.Count; }
        }

        public override object this[string name]
        {
            get { return _table.Rows[CurrentPosition][name]; }
        }

        public override Type GetFieldType(int ordinal)
        {
            return GetSchemaTable().Columns[ordinal].DataType;
        }

        public override string GetName(int ordinal)
        {
            var name = GetSchemaTable().Columns[ordinal].ColumnName;
            // Callers see the alias here, while this[string] still indexes by raw column name.
            return Aliaser.GetAlias(name);
        }

        public override int GetValues(object[] values)
        {
            ErrorHandling.CheckForNull("values", values);
            var row = _table.Rows[CurrentPosition];
            // Fills every slot of the caller's array, and slots past the row's columns get DBNull.
            // An array of 5 against a 3-column row yields 3 values and 2 DBNulls, and the method
            // returns 5.
            for (var i = 0; i < values.Length; i++)
            {
                if (i >= row.ItemArray.Length)
                {
                    values[i] = DBNull.Value;
                }
                else
                {
                    var currentValue = row[i];
                    if (currentValue == DBNull.Value)
                    {
                        values[i] = currentValue;
                    }
                    else
                        values[i] = currentValue;
                }
            }
            return values.Length;
        }

        public override object GetValue(int ordinal)
        {
            return _table.Rows[CurrentPosition][ordinal];
        }
    }
}
