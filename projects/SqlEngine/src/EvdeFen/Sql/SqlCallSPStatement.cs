namespace EvdeFen.Sql {
	/// <summary>
	/// CALL procedure(arguments), also in the escape form {[? =] call procedure(arguments)}: the procedure is the
	/// statement's table; GetParameters the argument expressions.
	/// </summary>
	public class SqlCallSPStatement : SqlStatement {
		private SqlCollection<SqlExpression> _parameters = new SqlCollection<SqlExpression>();

		public SqlCallSPStatement(Dialect dialect) : base(dialect) {
		}

		public override StatementType GetStatementType() {
			return StatementType.CALL;
		}

		public SqlCollection<SqlExpression> GetParameters() {
			return _parameters;
		}

		public string GetSPName() {
			return GetTableName();
		}

		public override object Clone() {
			SqlCallSPStatement c = (SqlCallSPStatement)base.Clone();
			c._parameters = new SqlCollection<SqlExpression>();
			foreach(SqlExpression e in _parameters) {
				c._parameters.Add(SqlExpression.CloneOf(e));
			}
			return c;
		}
	}
}
