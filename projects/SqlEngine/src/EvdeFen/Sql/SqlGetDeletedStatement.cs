namespace EvdeFen.Sql {
	/// <summary>GETDELETED FROM a table WHERE ...: the rows deleted since a time.</summary>
	public class SqlGetDeletedStatement : SqlSelectStatement {
		public SqlGetDeletedStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.GETDELETED;
		}
	}
}
