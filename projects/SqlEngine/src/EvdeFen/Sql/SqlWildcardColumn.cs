namespace EvdeFen.Sql {
	/// <summary>
	/// * or t.* in a select list (and the * of COUNT(*)).
	/// </summary>
	public class SqlWildcardColumn : SqlColumn {
		public SqlWildcardColumn(string tableName) {
			_name = "*";
			_tableName = tableName;
		}
	}
}
