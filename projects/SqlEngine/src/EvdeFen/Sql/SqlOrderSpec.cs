namespace EvdeFen.Sql {
	/// <summary>
	/// One ORDER BY item: the expression and its direction.
	/// </summary>
	public class SqlOrderSpec : ISqlCloneable {
		private SqlExpression _expr;
		private SortOrder _order;
		private bool _nullsFirst;
		private bool _hasNulls;

		public SqlOrderSpec(SqlExpression expr, SortOrder order) {
			_expr = expr;
			_order = order;
		}

		/// <summary>An item with NULLS FIRST (nullsFirst) or NULLS LAST, when hasNulls.</summary>
		public SqlOrderSpec(SqlExpression expr, SortOrder order, bool nullsFirst, bool hasNulls) : this(expr, order) {
			_nullsFirst = nullsFirst;
			_hasNulls = hasNulls;
		}

		public bool IsNullsFirst() { return _nullsFirst; }
		public bool HasNulls() { return _hasNulls; }

		public SqlExpression GetExpr() { return _expr; }
		/// <summary>The name of the column the order sorts by, else its expression's text.</summary>
		public string GetResolvedColumnName() { return _expr is SqlColumn ? ((SqlColumn)_expr).GetColumnName() : _expr.ToString(); }
		public void SetExpr(SqlExpression expr) { _expr = expr; }
		public SortOrder GetOrder() { return _order; }

		public object Clone() {
			return new SqlOrderSpec(SqlExpression.CloneOf(_expr), _order, _nullsFirst, _hasNulls);
		}
	}
}
