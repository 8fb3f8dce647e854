namespace EvdeFen.Sql {
	/// <summary>
	/// A parenthesized list of expressions, the right side of IN (...).
	/// </summary>
	public class SqlExpressionList : SqlExpression {
		private SqlCollection<SqlExpression> _items;

		public SqlExpressionList(SqlCollection<SqlExpression> items) {
			_items = items;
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
