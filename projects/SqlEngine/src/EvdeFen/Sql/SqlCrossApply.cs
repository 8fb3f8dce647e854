namespace EvdeFen.Sql {
	/// <summary>
	/// A CROSS APPLY of a table-valued expression after a FROM table (SqlTable.GetCrossApply); the parser reads none.
	/// </summary>
	public class SqlCrossApply {
		private readonly SqlTable _table;

		public SqlCrossApply(SqlTable table) {
			_table = table;
		}

		private readonly SqlCrossApply _next;

		public SqlCrossApply(SqlTable table, SqlCrossApply next) : this(table) {
			_next = next;
		}

		public SqlTable GetTable() {
			return _table;
		}

		/// <summary>The table the CROSS APPLY gives (its table-valued expression as a table).</summary>
		public SqlTable GetPseudoTable() {
			return _table;
		}

		/// <summary>The CROSS APPLY after this one (null for the last).</summary>
		public SqlCrossApply GetCrossApply() {
			return _next;
		}
	}
}
