namespace EvdeFen.Sql {
	/// <summary>
	/// UPSERT INTO table [(columns)] VALUES (row)... or UPSERT INTO table [(columns)] query: insert each row, or update
	/// the row that has its key.
	/// </summary>
	public class SqlUpsertStatement : SqlXsertStatement {
		public SqlUpsertStatement() : base(null) {
		}

		public SqlUpsertStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.UPSERT;
		}
	}
}
