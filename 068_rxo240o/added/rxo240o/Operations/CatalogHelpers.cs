using System;
using EvdeFen.Sql;

namespace rxo240o {
	/// <summary>
	/// Catalog and statement helpers of the operations: V the columns of a table, X the table of a name, I the value
	/// a criteria compares a column with (WHERE RowId = 5 gives 5).
	/// </summary>
	internal static partial class CatalogHelpers {
		public static ColumnInfo[] V(IDataConnection connection, string catalog, string schema, string table) {
			return connection.GetColumns(catalog, schema, table);
		}

		/// <summary>The table of that name; when there is none, an error with required, else null.</summary>
		public static TableInfo X(IDataConnection connection, string name, bool required) {
			TableInfo[] tables = connection.GetTables(null, null, name);
			if(tables != null) {
				foreach(TableInfo table in tables) {
					if(string.Equals(table.GetTableName(), name, StringComparison.OrdinalIgnoreCase)) {
						return table;
					}
				}
			}
			if(required) {
				throw new hU("TableNotFound", "The table [" + name + "] does not exist.");
			}
			return null;
		}

		/// <summary>
		/// The expression the criteria compares the column with for equality (either side), searching through AND;
		/// with any, also through OR and NOT. Null when there is none.
		/// </summary>
		public static SqlExpression I(SqlConditionNode criteria, string column, bool any) {
			SqlCriteria comparison = criteria as SqlCriteria;
			if(comparison != null) {
				if(comparison.GetOperator() != ComparisonType.EQUAL) {
					return null;
				}
				if(IsColumn(comparison.GetLeft(), column)) {
					return comparison.GetRight();
				}
				if(IsColumn(comparison.GetRight(), column)) {
					return comparison.GetLeft();
				}
				return null;
			}
			SqlCondition condition = criteria as SqlCondition;
			if(condition != null && (any || condition.GetLogicOp() == SqlLogicalOperator.And)) {
				return I(condition.GetLeft(), column, any) ?? I(condition.GetRight(), column, any);
			}
			return null;
		}

		/// <summary>The columns of a table as a list (a() how many, y(i) the i-th).</summary>
		public static MCD k(IDataConnection connection, string catalog, string schema, string table) {
			return new MCD(V(connection, catalog, schema, table));
		}

		/// <summary>Whether the statement names a temporary table, whose staged rows a batch applies (Cg names it).</summary>
		public static bool Cs(SqlStatement statement) {
			return Cg(statement) != null;
		}

		/// <summary>
		/// The temporary table (a name ending in "#TEMP") the statement names, in its own tables or in those of the
		/// query it inserts from; null when it names none.
		/// </summary>
		public static string Cg(SqlStatement statement) {
			if(statement == null) {
				return null;
			}
			string name = TempTable(statement.GetTables());
			SqlXsertStatement xsert = statement as SqlXsertStatement;
			if(name == null && xsert != null && xsert.GetQuery() != null) {
				name = TempTable(xsert.GetQuery().GetTables());
			}
			return name;
		}

		private static string TempTable(SqlCollection<SqlTable> tables) {
			for(int i = 0; tables != null && i < tables.Size(); i++) {
				string name = tables.Get(i).GetName();
				if(name != null && name.EndsWith("#TEMP", StringComparison.OrdinalIgnoreCase)) {
					return name;
				}
			}
			return null;
		}

		private static bool IsColumn(SqlExpression expression, string column) {
			SqlColumn sqlColumn = expression as SqlColumn;
			return sqlColumn != null && string.Equals(sqlColumn.GetColumnName(), column, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// The columns of a table: a() counts them, y(index) gives one.
	/// </summary>
	internal class MCD {
		private readonly ColumnInfo[] columns;

		public MCD(ColumnInfo[] columns) {
			this.columns = columns ?? new ColumnInfo[0];
		}

		public int a() {
			return columns.Length;
		}

		public ColumnInfo y(int index) {
			return columns[index];
		}
	}
}
