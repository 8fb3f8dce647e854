namespace EvdeFen.Sql {
	/// <summary>
	/// A select-list item that is a literal value or a parameter (SELECT 1 AS one, SELECT @p).
	/// </summary>
	public class SqlConstantColumn : SqlColumn {
		private SqlExpression _expr;

		public SqlConstantColumn(string alias, SqlExpression expr) {
			_alias = alias;
			_expr = expr;
		}

		public override string GetColumnName() {
			return _alias;
		}

		public override SqlExpression GetExpr() {
			return _expr;
		}

		public override SqlValue Evaluate() {
			return _expr.Evaluate();
		}

		public override object Clone() {
			SqlConstantColumn c = (SqlConstantColumn)base.Clone();
			c._expr = CloneOf(_expr);
			return c;
		}
	}
}
