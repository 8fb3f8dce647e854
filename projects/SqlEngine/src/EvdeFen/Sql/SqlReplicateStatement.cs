namespace EvdeFen.Sql {
	/// <summary>
	/// A REPLICATE statement (copying a source's tables into a destination); the sync-status tables of the
	/// providers read it (SqlStatement.GetReplicate) to filter their statuses. The parser reads none.
	/// </summary>
	public class SqlReplicateStatement : SqlStatement {
		public SqlReplicateStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.UNKNOWN;
		}
	
		/// <summary>The table to replicate (058's cache script names one).</summary>
		public void SetTable(SqlTable table) {
			GetTables().Clear();
			GetTables().Add(table);
		}
	}
}
