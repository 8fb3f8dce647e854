namespace EvdeFen.Sql {
	/// <summary>
	/// A column reference by name (t.name), or an INSERT/UPDATE target with its value.
	/// </summary>
	public class SqlGeneralColumn : SqlColumn {
		public SqlGeneralColumn(string name) {
			_name = name;
		}

		/// <summary>A column of that name with an alias.</summary>
		public SqlGeneralColumn(string name, string alias) {
			_name = name;
			_alias = alias;
		}

		public SqlGeneralColumn(string name, SqlExpression valueExpr) {
			_name = name;
			_valueExpr = valueExpr;
		}

		/// <summary>A column of a table with its value.</summary>
		public SqlGeneralColumn(SqlTable table, string name, SqlExpression valueExpr) : this(table, name, null, valueExpr) {
		}

		/// <summary>A column of a table with its alias and value.</summary>
		public SqlGeneralColumn(SqlTable table, string name, string alias, SqlExpression valueExpr) : this(table, name) {
			SetAlias(alias);
			SetValueExpr(valueExpr);
		}

		/// <summary>A column of a table with its alias and value; hasAlias false makes it a column without alias.</summary>
		public SqlGeneralColumn(SqlTable table, string name, string alias, SqlExpression valueExpr, bool hasAlias) : this(table, name, hasAlias ? alias : null, valueExpr) {
		}

		/// <summary>A column of a table with its alias.</summary>
		public SqlGeneralColumn(SqlTable table, string name, string alias) : this(table, name, alias, null) {
		}

		/// <summary>
		/// A column qualified by the table's alias, or its name when it has none.
		/// </summary>
		public SqlGeneralColumn(SqlTable table, string name) {
			_name = name;
			_tableName = table == null ? null : (table.GetAlias() ?? table.GetName());
			_table = table;
		}
	}
}
