/*
 * Serves rows from an in-memory DataTable whose columns come from a name-to-type map. The same
 * table is both the schema returned by GetSchemaTable and the row store, so field names, types and
 * counts all come from its columns. The indexer and the getters read the row at the base reader's
 * CurrentPosition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Syrilix.Common;
using Syrilix.Data.ProviderBase;

namespace Syrilix.Data.WebHooks
{
	public class BaseWebHookProviderDataReader : BaseDataReader
	{
		private readonly DataTable _table;

		public BaseWebHookProviderDataReader(IDictionary<string, Type> columnDefinitions)
		{
			this._table = BaseWebHookProviderDataReader.GetDataTable(columnDefinitions);
		}

		public sealed override DataTable GetSchemaTable()
		{
			return this._table;
		}

		public override int ItemCount
		{
			get
			{
				return this._table.Rows.Count;
			}
		}

		public override int FieldCount
		{
			get
			{
				return this._table.Columns.Count;
			}
		}

		/// <summary>
		/// Throws if CurrentPosition is outside the table's rows or the name is not a column.
		/// </summary>
		public override object this[string name]
		{
			get
			{
				return this._table.Rows[base.CurrentPosition][name];
			}
		}

		public override Type GetFieldType(int ordinal)
		{
			return this.GetSchemaTable().Columns[ordinal].DataType;
		}

		public override string GetName(int ordinal)
		{
			return this.GetSchemaTable().Columns[ordinal].ColumnName;
		}

		/// <summary>
		/// Fills the whole array: slots past the row's column count get DBNull. With 3 columns and
		/// a 5-slot array, slots 3 and 4 become DBNull and 5 is returned.
		/// </summary>
		public override int GetValues(object[] values)
		{
			ErrorHandling.CheckForNull("values", values);
			DataRow dataRow = this._table.Rows[base.CurrentPosition];
			for (int i = 0; i < values.Length; i++)
			{
				if (i >= dataRow.ItemArray.Length)
				{
					values[i] = DBNull.Value;
				}
				else
				{
					object obj = dataRow[i];
					if (obj == DBNull.Value)
					{
						values[i] = obj;
					}
					else
					{
						values[i] = obj;
					}
				}
			}
			return values.Length;
		}

		public override object GetValue(int ordinal)
		{
			return this._table.Rows[base.CurrentPosition][ordinal];
		}

		/// <summary>
		/// Creates one column for each key, with the type mapped to that key; the new table starts
		/// with no rows.
		/// </summary>
		private static DataTable GetDataTable(IDictionary<string, Type> columnDefinitions)
		{
		    DataTable dataTable = new DataTable();
			DataColumn[] array = (from DataColumn x in dataTable.Columns
			select x).ToArray<DataColumn>();
			using (IEnumerator<string> enumerator = columnDefinitions.Keys.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					string columnName = enumerator.Current;
					if (!((IEnumerable<DataColumn>)array).Any((DataColumn x) => x.ColumnName == columnName))
					{
						DataColumn column = new DataColumn(columnName, columnDefinitions[columnName]);
						dataTable.Columns.Add(column);
					}
				}
			}
			return dataTable;
		}
	}
}
