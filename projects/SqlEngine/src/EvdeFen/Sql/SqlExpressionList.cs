namespace EvdeFen.Sql {
	/// <summary>
	/// A parenthesized list of expressions, the right side of IN (...).
	/// </summary>
	public class SqlExpressionList : SqlExpression {
		private SqlCollection<SqlExpression> _items;

		public SqlExpressionList(SqlCollection<SqlExpression> items) {
			_items = items;
		}

		/// <summary>A list of these expressions.</summary>
		public SqlExpressionList(SqlExpression[] items) : this(new SqlCollection<SqlExpression>()) {
			foreach(SqlExpression e in items) {
				_items.Add(e);
			}
		}

		public SqlCollection<SqlExpression> GetExprList() {
			return _items;
		}

		public override object Clone() {
			SqlExpressionList c = (SqlExpressionList)MemberwiseClone();
			c._items = new SqlCollection<SqlExpression>();
			foreach(SqlExpression e in _items) {
				c._items.Add(CloneOf(e));
			}
			return c;
		}
	}
}
