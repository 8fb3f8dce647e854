namespace EvdeFen.Sql {
	/// <summary>
	/// SELECT ... INTO table FROM ...: a query whose rows go into a new table (the parser reads no such form).
	/// </summary>
	public class SqlSelectIntoStatement : SqlQueryStatement {
		private SqlTable _into;

		public SqlSelectIntoStatement(SqlTable into, Dialect dialect) : base(dialect) {
			_into = into;
		}

		public override StatementType GetStatementType() {
			return StatementType.SELECT;
		}

		public SqlTable GetIntoTable() { return _into; }
	}
}
