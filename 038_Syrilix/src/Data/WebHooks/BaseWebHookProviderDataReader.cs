/*
 * Exposes an in-memory DataTable, whose columns come from a name-to-type map, through the base
 * reader's current position. Every row accessor indexes _table.Rows by CurrentPosition. No code in
 * this class adds rows, so a new reader reports an ItemCount of 0.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	internal class BaseWebHookProviderDataReader : BaseDataReader
	{
		private readonly DataTable _table;

		public BaseWebHookProviderDataReader(IDictionary<string, Type> columnDefinitions)
		{
			_table = GetDataTable(columnDefinitions);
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
			// A CurrentPosition outside the table's rows makes this indexer throw.
			get { return _table.Rows[CurrentPosition][name]; }
		}

		public override Type GetFieldType(int ordinal)
		{
			return GetSchemaTable().Columns[ordinal].DataType;
		}

		public override string GetName(int ordinal)
		{
			return GetSchemaTable().Columns[ordinal].ColumnName;
		}

		public override int GetValues(object[] values)
		{
			ErrorHandling.CheckForNull("values", values);
			var row = _table.Rows[CurrentPosition];
			for (var i = 0; i < values.Length; i++)
			{
				// Slots past the row's columns are filled with DBNull. For example, a 5-slot array
				// read from a 3-column row gets DBNull in slots 3 and 4. The method returns
				// values.Length whatever the row's width.
				if (i >= row.ItemArray.Length)
				{
					values[i] = DBNull.Value;
					continue;
				}
				var columnValue = row[i];
				if (columnValue == DBNull.Value)
				{
					values[i] = columnValue;
					continue;
				}
				values[i] = columnValue;
			}
			return values.Length;
		}

		public override object GetValue(int ordinal)
		{
			return _table.Rows[CurrentPosition][ordinal];
		}

		private static DataTable GetDataTable(IDictionary<string, Type> columnDefinitions)
		{
			var table = new DataTable();
			// existingColumns is read from a new, empty table. Because dictionary keys are unique,
			// every key becomes a column.
			var existingColumns = table.Columns.Cast<DataColumn>().ToArray();
			foreach (var columnName in columnDefinitions.Keys)
			{
				if (existingColumns.Any(x => x.ColumnName == columnName))
					continue;
				var column = new DataColumn(columnName, columnDefinitions[columnName]);
				table.Columns.Add(column);
			}
			return table;
		}
	}
}
