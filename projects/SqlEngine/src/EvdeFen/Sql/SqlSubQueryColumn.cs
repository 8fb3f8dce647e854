namespace EvdeFen.Sql {
	/// <summary>
	/// A select-list item that is a scalar sub-query.
	/// </summary>
	public class SqlSubQueryColumn : SqlColumn {
		private SqlSubQueryExpression _expr;

		public SqlSubQueryColumn(string alias, SqlSubQueryExpression expr) {
			_alias = alias;
			_expr = expr;
		}

		public override string GetColumnName() {
			return _alias;
		}

		public override SqlExpression GetExpr() {
			return _expr;
		}

		public override object Clone() {
			SqlSubQueryColumn c = (SqlSubQueryColumn)base.Clone();
			c._expr = (SqlSubQueryExpression)_expr.Clone();
			return c;
		}
	
		/// <summary>A sub-query column whose alias was written or made up (058).</summary>
		public SqlSubQueryColumn(string alias, bool hasAlias, SqlSubQueryExpression expr) : this(alias, expr) {
		}
	}
}
