namespace EvdeFen.Sql {
	/// <summary>
	/// DELETE FROM table [WHERE criteria].
	/// </summary>
	public class SqlDeleteStatement : SqlStatement {
		public SqlDeleteStatement() : base(null) {
		}

		public SqlDeleteStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.DELETE;
		}

		private SqlQueryStatement _select;

		/// <summary>
		/// The query a DELETE takes its rows from; null unless set (the parser reads no such form).
		/// </summary>
		public SqlQueryStatement GetSelect() {
			return _select;
		}

		public void SetSelect(SqlQueryStatement select) {
			_select = select;
		}
	}
}
