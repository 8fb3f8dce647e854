namespace EvdeFen.Sql {
	/// <summary>
	/// * or t.* in a select list (and the * of COUNT(*)).
	/// </summary>
	public class SqlWildcardColumn : SqlGeneralColumn {
		public SqlWildcardColumn(string tableName) : base("*") {
			_tableName = tableName;
		}
	}
}
