namespace EvdeFen.Sql {
	/// <summary>
	/// INSERT INTO table [(columns)] VALUES (row)[, (row)...] or INSERT INTO table [(columns)] query.
	/// </summary>
	public class SqlInsertStatement : SqlXsertStatement {
		public SqlInsertStatement() : base(null) {
		}

		public SqlInsertStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.INSERT;
		}
	}
}
