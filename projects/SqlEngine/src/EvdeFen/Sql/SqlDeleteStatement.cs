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

		/// <summary>
		/// The query a DELETE takes its rows from; null (the parser reads no such form).
		/// </summary>
		public SqlQueryStatement GetSelect() {
			return null;
		}
	}
}
