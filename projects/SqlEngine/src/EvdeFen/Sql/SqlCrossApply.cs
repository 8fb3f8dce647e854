namespace EvdeFen.Sql {
	/// <summary>
	/// A CROSS APPLY of a table-valued expression after a FROM table (SqlTable.GetCrossApply); the parser reads none.
	/// </summary>
	public class SqlCrossApply {
		private readonly SqlTable _table;

		public SqlCrossApply(SqlTable table) {
			_table = table;
		}

		public SqlTable GetTable() {
			return _table;
		}
	}
}
