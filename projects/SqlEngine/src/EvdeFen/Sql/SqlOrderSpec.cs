namespace EvdeFen.Sql {
	/// <summary>
	/// One ORDER BY item: the expression and its direction.
	/// </summary>
	public class SqlOrderSpec : ISqlCloneable {
		private SqlExpression _expr;
		private SortOrder _order;

		public SqlOrderSpec(SqlExpression expr, SortOrder order) {
			_expr = expr;
			_order = order;
		}

		public SqlExpression GetExpr() { return _expr; }
		public void SetExpr(SqlExpression expr) { _expr = expr; }
		public SortOrder GetOrder() { return _order; }

		public object Clone() {
			return new SqlOrderSpec(SqlExpression.CloneOf(_expr), _order);
		}
	}
}
