namespace EvdeFen.Sql {
	/// <summary>
	/// UPDATE table SET column = value, ... [WHERE criteria]; the columns carry their values (GetValueExpr).
	/// </summary>
	public class SqlUpdateStatement : SqlStatement {
		public SqlUpdateStatement() : base(null) {
		}

		public SqlUpdateStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.UPDATE;
		}

		/// <summary>
		/// The query an UPDATE takes its rows from; null (the parser reads no such form).
		/// </summary>
		public SqlQueryStatement GetSelect() {
			return null;
		}

		/// <summary>The tables of an UPDATE ... FROM clause (empty without one).</summary>
		public SqlCollection<SqlTable> GetFromClause() {
			return _tables;
		}
	}
}
