/*
 * Wraps an operation expression as a select-list item: its name is its alias, its value is the
 * operation's folded value, and Clone copies the operation deeply.
 */
namespace EvdeFen.Sql {
	/// <summary>
	/// A select-list item that is an operation (SELECT a + b AS total).
	/// </summary>
	public class SqlOperationColumn : SqlColumn {
		private SqlOperationExpression _expr;

		public SqlOperationColumn(SqlOperationExpression expr) : this(null, expr) {
		}

		public SqlOperationColumn(string alias, SqlOperationExpression expr) {
			_alias = alias;
			_expr = expr;
		}

		/// <summary>
		/// Null when the item was given no alias.
		/// </summary>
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
			SqlOperationColumn c = (SqlOperationColumn)base.Clone();
			c._expr = (SqlOperationExpression)_expr.Clone();
			return c;
		}
	}
}
