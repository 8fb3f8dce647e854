namespace EvdeFen.Sql {
	/// <summary>
	/// EXEC[UTE] procedure [@name = value | value], ...: the procedure is the statement's table; each argument is a
	/// column whose name is the parameter name as written, with its @ ("" when given by position), and whose value is
	/// GetValueExpr.
	/// </summary>
	public class SqlExecStatement : SqlStatement {
		public SqlExecStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.EXEC;
		}
	}
}
