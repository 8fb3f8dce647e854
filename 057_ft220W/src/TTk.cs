/*
 * Looks up column metadata for a parsed SQL column by choosing a lowercased table name, from the
 * column's own table or the constructor's table, and then searching that table's entry in the
 * supplied map by alias or column name.
 */
using System;
using System.Runtime.CompilerServices;
using EvdeFen.Sql;

namespace ft220W
{
	internal sealed class TTk : oNs
	{
		public TTk(TQw context, SqlStatement sqlStatement, SqlTable sqlTable, dQB<string, osa> tableMetadata)
			: base(context, sqlStatement, null)
		{
			// Lowercased to match GetMetadata, which also lowercases the column's table name
			// before the map lookup.
			this.defaultTableName = sqlTable.GetValidName().ToLower();
			this.metadataByTable = tableMetadata;
		}

		public override ColumnInfo GetMetadata(SqlColumn sqlColumn)
		{
			string text = this.defaultTableName;
			SqlTable table = sqlColumn.GetTable();
			// A column with no table of its own falls back to the default table name.
			if (table != null)
			{
				text = table.GetValidName().ToLower();
			}
			if (this.metadataByTable.ContainsKey(text))
			{
				osa columns = this.metadataByTable.A(text);
				int num;
				// An aliased column is matched by its alias alone, with null passed for the name.
				if (sqlColumn.HasAlias())
				{
					num = columns.y(null, sqlColumn.GetAlias());
				}
				else
				{
					num = columns.y(sqlColumn.GetColumnName(), null);
				}
				// A result of -1 or below, like an unknown table, makes the method return null.
				if (num > -1)
				{
					return columns.x(num);
				}
			}
			return null;
		}

		private dQB<string, osa> metadataByTable;

		private string defaultTableName;
	}
}
