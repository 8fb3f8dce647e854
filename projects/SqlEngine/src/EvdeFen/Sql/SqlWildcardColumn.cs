namespace EvdeFen.Sql {
	/// <summary>
	/// * or t.* in a select list (and the * of COUNT(*)).
	/// </summary>
	public class SqlWildcardColumn : SqlGeneralColumn {
		/// <summary>The wildcard of no table (*).</summary>
		public SqlWildcardColumn() : this((string)null) {
		}

		public SqlWildcardColumn(string tableName) : base("*") {
			_tableName = tableName;
		}

		/// <summary>table.* (qualified by the table's alias, or its name when it has none).</summary>
		public SqlWildcardColumn(SqlTable table) : this(table == null ? null : (table.GetAlias() ?? table.GetName())) {
			_table = table;
		}
	}
}
